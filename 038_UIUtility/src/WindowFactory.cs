/*
 * Static entry to the dialog window factory. Instance defaults to the built-in factory and may be
 * replaced at start-up. SetOwner ties a window to a given owner, or, without one, to the thread's
 * active window or else the main window.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using UIUtility.DefaultWindowFactoryImpl;

namespace UIUtility
{
    public static class WindowFactory
    {
        private static IWindowFactory instance = new DefaultWindowFactory();

        public static IWindowFactory Instance
        {
            get { return instance; }
            set { instance = value ?? new DefaultWindowFactory(); }
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetActiveWindow();

        public static Window CreateDialog(FrameworkElement content, string title)
        {
            return instance.CreateDialog(content, title);
        }

        public static Window CreateDialogNoCorner(FrameworkElement content, string title)
        {
            return instance.CreateDialogNoCorner(content, title);
        }

        public static Window CreateDialogCanMinimize(FrameworkElement content, string title)
        {
            return instance.CreateDialogCanMinimize(content, title);
        }

        public static ImageSource GetAppIcon()
        {
            return instance.GetAppIcon();
        }

        public static void SetOwner(Window owner, Window window)
        {
            if (owner != null)
            {
                window.Owner = owner;
                return;
            }
            IntPtr topHwnd = GetActiveWindow();
            if (topHwnd != IntPtr.Zero)
            {
                new WindowInteropHelper(window).Owner = topHwnd;
            }
            else if (Application.Current != null && Application.Current.MainWindow != window)
            {
                window.Owner = Application.Current.MainWindow;
            }
        }
    }
}
