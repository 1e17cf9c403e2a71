/*
 * Built-in message box: the system OK/Cancel box, true for OK and false for Cancel.
 */
using System;
using System.Windows;

namespace UIUtility.DefaultMessageBoxImpl
{
    internal class DefaultMessageBoxWrap : IMessageBoxWrap
    {
        public Nullable<bool> Show(string messageBoxText)
        {
            return Show(null, messageBoxText, string.Empty);
        }

        public Nullable<bool> Show(string messageBoxText, string caption)
        {
            return Show(null, messageBoxText, caption);
        }

        public Nullable<bool> Show(Window owner, string messageBoxText)
        {
            return Show(owner, messageBoxText, string.Empty);
        }

        public Nullable<bool> Show(Window owner, string messageBoxText, string caption)
        {
            MessageBoxResult result = owner == null
                ? MessageBox.Show(messageBoxText, caption, MessageBoxButton.OKCancel)
                : MessageBox.Show(owner, messageBoxText, caption, MessageBoxButton.OKCancel);
            return result == MessageBoxResult.OK;
        }
    }
}
