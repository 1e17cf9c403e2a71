/*
 * Icon choice for a notification; None, the zero value, is the default.
 */
namespace UIUtility
{
    public enum NotifyIcon
    {
        None,
        Success,
        Error,
        Information,
        Warning,
    }
}
