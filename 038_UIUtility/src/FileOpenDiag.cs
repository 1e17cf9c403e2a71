/*
 * Static entry to the open-or-save-a-copy dialog. Instance defaults to the built-in FileOpenWindow
 * and may be replaced at start-up.
 */
using System.Windows;
using UIUtility.DefaultFileOpenDiagImpl;

namespace UIUtility
{
    public static class FileOpenDiag
    {
        private static IFileOpenDiag instance = new DefaultFileOpenDiag();

        public static IFileOpenDiag Instance
        {
            get { return instance; }
            set { instance = value ?? new DefaultFileOpenDiag(); }
        }

        public static FileOpenResult Show(Window owner, string messageBoxText, string caption, string srcFileName, string dstFileName, string filter, FileOpenMode openMode)
        {
            return instance.Show(owner, messageBoxText, caption, srcFileName, dstFileName, filter, openMode);
        }
    }
}
