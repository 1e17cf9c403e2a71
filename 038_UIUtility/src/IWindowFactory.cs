/*
 * Creates dialog windows around given content and a title in four variants: plain, without header,
 * without corner, or able to minimise. It also exposes the application icon both as an image and
 * as a path.
 */
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;


namespace UIUtility
{
    public interface IWindowFactory
    {
        Window CreateDialog(FrameworkElement content, string title);
        Window CreateDialogNoHeader(FrameworkElement content, string title);
        Window CreateDialogNoCorner(FrameworkElement content, string title);
        Window CreateDialogCanMinimize(FrameworkElement content, string title);

        ImageSource GetAppIcon();
        string GetAppIconPath();
        
    }

}
