/*
 * Shows notifications that close on their own. The first two overloads pop up a window, optionally
 * tied to an owner and kept topmost. The third places the notice over a given element, so it takes
 * no topmost flag. Durations are in milliseconds.
 */
using System.Windows;

namespace UIUtility
{
    /// <summary>
    /// 타입(Info, Alert), 화면 보여질 위치, 기본값 등을 사용할 수 있도록 설계
    /// </summary>
    public interface INotification
    {
        void Notify(string messageBoxText, string caption, HorizontalAlignment horizontal, VerticalAlignment vertical, NotifyIcon notifyIcon, bool topMost, int durationMilliseconds);
        void Notify(Window owner, string messageBoxText, string caption, HorizontalAlignment horizontal, VerticalAlignment vertical, NotifyIcon notifyIcon, bool topMost, int durationMilliseconds);
        void Notify(FrameworkElement layer, string messageBoxText, string caption, HorizontalAlignment horizontal, VerticalAlignment vertical, NotifyIcon notifyIcon, int durationMilliseconds);
    }
}
