/*
 * Static entry to the application's message box: true for OK, false or null otherwise. Instance
 * defaults to the built-in box and may be replaced at start-up.
 */
using System;
using UIUtility.DefaultMessageBoxImpl;

namespace UIUtility
{
    public static class MessageBoxWrap
    {
        private static IMessageBoxWrap instance = new DefaultMessageBoxWrap();

        public static IMessageBoxWrap Instance
        {
            get { return instance; }
            set { instance = value ?? new DefaultMessageBoxWrap(); }
        }

        public static Nullable<bool> Show(string messageBoxText)
        {
            return instance.Show(messageBoxText);
        }

        public static Nullable<bool> Show(string messageBoxText, string caption)
        {
            return instance.Show(messageBoxText, caption);
        }
    }
}
