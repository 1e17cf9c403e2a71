/*
 * Keeps at most one borderless picture window open through this helper. A call with a different
 * PictureView first closes the current window, and the Closing handler detaches its content and
 * clears the static field. A fresh 1000x700 window is then built, owned by the given window or by
 * the application's main window. A call with the same view just shows and activates the existing
 * window.
 */
using Velrifen.TeacherSimple.UICommon.Controls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Velrifen.TeacherSimple.UICommon
{
    public static class PictureViewHelper
    {
        private static Window w;

        public static void ShowPicture(PictureView pictureView, Window owner = null, string title = "")
        {
            if (w != null && w.Content != pictureView)
            {
                w.Close();
            }
            if (w == null)
            {
                w = UIUtility.WindowFactory.CreateDialogNoCorner(pictureView, title);
                w.ShowInTaskbar = false;
                w.WindowStyle = WindowStyle.None;
                w.AllowsTransparency = true;
                w.Background = new SolidColorBrush(Colors.Transparent);
                w.ResizeMode = ResizeMode.CanResize;
                w.SizeToContent = SizeToContent.Manual;
                w.Width = 1000;
                w.Height = 700;
                if (owner == null)
                {
                    w.Owner = Application.Current.MainWindow;
                }
                else
                {
                    w.Owner = owner;
                }
                w.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                w.Closing += new CancelEventHandler(w_Closing);
            }
            w.Show();
            w.Activate();
        }

        private static void w_Closing(object sender, CancelEventArgs e)
        {
            // Clearing Content releases the PictureView so a later window can host it.
            w.Content = null;
            w = null;
        }
    }
}
