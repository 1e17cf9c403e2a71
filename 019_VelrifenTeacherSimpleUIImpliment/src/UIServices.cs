/*
 * The message box and the open-or-save-a-copy dialog of this assembly, exported as the UIUtility
 * services, so the start can hand them to MessageBoxWrap.Instance and FileOpenDiag.Instance.
 * Each call shows its window modally and returns the choice: for the message box true for OK,
 * null for Cancel and false for the X button.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using UIUtility;
using Velrifen.TeacherSimple.UIImpliment.Controls;

namespace Velrifen.TeacherSimple.UIImpliment
{
    [Export(typeof(IMessageBoxWrap))]
    public class MessageBoxWrapImpl : IMessageBoxWrap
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
            return new MessageBoxWindow(owner, messageBoxText, caption).ShowDialog();
        }
    }

    [Export(typeof(IFileOpenDiag))]
    public class FileOpenDiagImpl : IFileOpenDiag
    {
        public FileOpenResult Show(Window owner, string messageBoxText, string caption, string srcFileName, string dstFileName, string filter, FileOpenMode openMode)
        {
            FileOpenWindow window = new FileOpenWindow(owner, messageBoxText, caption, srcFileName, dstFileName, filter, openMode);
            window.ShowDialog();
            return window.Result;
        }
    }
}
