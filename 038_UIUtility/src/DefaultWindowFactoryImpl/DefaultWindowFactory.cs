/*
 * Built-in dialog window factory: a window sized to its content, centred on its owner and carrying
 * the application icon. NoHeader drops the title bar, NoCorner the resize grip, and CanMinimize
 * allows minimising and shows the window in the taskbar. The icon is the running program's own.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace UIUtility.DefaultWindowFactoryImpl
{
    internal class DefaultWindowFactory : IWindowFactory
    {
        private ImageSource appIcon;

        private Window Create(FrameworkElement content, string title)
        {
            return new Window
            {
                Content = content,
                Title = title,
                Icon = GetAppIcon(),
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.CanResizeWithGrip,
                ShowInTaskbar = false
            };
        }

        public Window CreateDialog(FrameworkElement content, string title)
        {
            return Create(content, title);
        }

        public Window CreateDialogNoHeader(FrameworkElement content, string title)
        {
            Window w = Create(content, title);
            w.WindowStyle = WindowStyle.None;
            return w;
        }

        public Window CreateDialogNoCorner(FrameworkElement content, string title)
        {
            Window w = Create(content, title);
            w.ResizeMode = ResizeMode.CanResize;
            return w;
        }

        public Window CreateDialogCanMinimize(FrameworkElement content, string title)
        {
            Window w = Create(content, title);
            w.ResizeMode = ResizeMode.CanMinimize;
            w.ShowInTaskbar = true;
            return w;
        }

        public ImageSource GetAppIcon()
        {
            if (appIcon == null)
            {
                string path = GetAppIconPath();
                if (string.IsNullOrEmpty(path))
                    return null;
                using (System.Drawing.Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(path))
                {
                    BitmapSource source = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    source.Freeze();
                    appIcon = source;
                }
            }
            return appIcon;
        }

        public string GetAppIconPath()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            return entry == null ? null : entry.Location;
        }
    }
}
