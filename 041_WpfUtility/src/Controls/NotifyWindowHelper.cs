using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace WpfUtility.Controls
{
    public enum NotifyTypes
    {
        Information,
        Error
    }

    /// <summary>
    /// Shows a short message in a small borderless window at the centre of the screen, without
    /// taking focus, and closes it after two seconds. Errors are drawn in red.
    /// </summary>
    public static class NotifyWindowHelper
    {
        public static void Notify(string message, NotifyTypes type, bool topMost)
        {
            Window w = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = topMost,
                Background = new SolidColorBrush(Color.FromArgb(0xCC, 0x33, 0x33, 0x33)),
                Content = new TextBlock
                {
                    Text = message,
                    Margin = new Thickness(20, 12, 20, 12),
                    MaxWidth = 480,
                    TextWrapping = TextWrapping.Wrap,
                    Foreground = type == NotifyTypes.Error ? Brushes.OrangeRed : Brushes.White
                }
            };
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                w.Close();
            };
            w.Show();
            timer.Start();
        }
    }
}
