/*
 * Built-in open-or-save-a-copy dialog: shows a FileOpenWindow modally and returns its choice.
 */
using System.Windows;

namespace UIUtility.DefaultFileOpenDiagImpl
{
    internal class DefaultFileOpenDiag : IFileOpenDiag
    {
        public FileOpenResult Show(Window owner, string messageBoxText, string caption, string srcFileName, string dstFileName, string filter, FileOpenMode openMode)
        {
            FileOpenWindow window = new FileOpenWindow(owner, messageBoxText, caption, srcFileName, dstFileName, filter, openMode);
            window.ShowDialog();
            return window.Result;
        }
    }
}
