/*
 * Built-in notifications: a NotifyWindow for the window forms and a NotifyView adorner for the
 * element form. Each is built on the UI thread of the application or element, so callers on worker
 * threads may notify too.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace UIUtility.DefaultNotificationImpl
{
    internal class DefaultNotification : INotification
    {
        private static void OnDispatcher(Dispatcher dispatcher, Action action)
        {
            if (dispatcher.CheckAccess())
                action();
            else
                dispatcher.BeginInvoke(action);
        }

        public void Notify(string messageBoxText, string caption, HorizontalAlignment horizontal, VerticalAlignment vertical, NotifyIcon notifyIcon, bool topMost, int durationMilliseconds)
        {
            Notify(null, messageBoxText, caption, horizontal, vertical, notifyIcon, topMost, durationMilliseconds);
        }

        public void Notify(Window owner, string messageBoxText, string caption, HorizontalAlignment horizontal, VerticalAlignment vertical, NotifyIcon notifyIcon, bool topMost, int durationMilliseconds)
        {
            Dispatcher dispatcher = owner != null ? owner.Dispatcher : Application.Current.Dispatcher;
            OnDispatcher(dispatcher, () => new NotifyWindow(owner, messageBoxText, caption, horizontal, vertical, notifyIcon, topMost, durationMilliseconds).Notify());
        }

        public void Notify(FrameworkElement layer, string messageBoxText, string caption, HorizontalAlignment horizontal, VerticalAlignment vertical, NotifyIcon notifyIcon, int durationMilliseconds)
        {
            OnDispatcher(layer.Dispatcher, () => new NotifyView(layer, messageBoxText, caption, horizontal, vertical, notifyIcon, durationMilliseconds).Notify());
        }
    }
}
