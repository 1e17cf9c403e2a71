/*
 * Shows the open-or-save-a-copy dialog for a source file and returns which choice the user made,
 * Cancel included.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;


namespace UIUtility
{
    public interface IFileOpenDiag
    {
        FileOpenResult Show(Window owner, string messageBoxText, string caption, string srcFileName, string dstFileName, string filter, FileOpenMode openMode);
    }
}
