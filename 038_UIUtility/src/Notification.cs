/*
 * Static entry to notifications that close on their own: a small window (optionally topmost) or a
 * notice laid over an element. Every call form the views use maps onto INotification; Instance
 * defaults to the built-in window and adorner notices and may be replaced at start-up.
 */
using System.Windows;
using UIUtility.DefaultNotificationImpl;

namespace UIUtility
{
    public static class Notification
    {
        private static INotification instance = new DefaultNotification();

        public static INotification Instance
        {
            get { return instance; }
            set { instance = value ?? new DefaultNotification(); }
        }

        public static void Notify(string messageBoxText, string caption = "", HorizontalAlignment horizontal = HorizontalAlignment.Center, VerticalAlignment vertical = VerticalAlignment.Center, NotifyIcon icon = NotifyIcon.None, bool topMost = true, int durationMilliseconds = 2000)
        {
            instance.Notify(messageBoxText, caption, horizontal, vertical, icon, topMost, durationMilliseconds);
        }

        public static void Notify(string messageBoxText, NotifyIcon icon, bool topMost, int durationMilliseconds)
        {
            instance.Notify(messageBoxText, string.Empty, HorizontalAlignment.Center, VerticalAlignment.Center, icon, topMost, durationMilliseconds);
        }

        public static void Notify(FrameworkElement layer, string messageBoxText, string caption = "", HorizontalAlignment horizontal = HorizontalAlignment.Center, VerticalAlignment vertical = VerticalAlignment.Center, NotifyIcon icon = NotifyIcon.None, int durationMilliseconds = 2000)
        {
            instance.Notify(layer, messageBoxText, caption, horizontal, vertical, icon, durationMilliseconds);
        }

        public static void Notify(FrameworkElement layer, string messageBoxText, NotifyIcon icon, int durationMilliseconds)
        {
            instance.Notify(layer, messageBoxText, string.Empty, HorizontalAlignment.Center, VerticalAlignment.Center, icon, durationMilliseconds);
        }
    }
}
