/*
 * Offers a small dialog that either opens a source file with its associated program or saves a
 * copy of it elsewhere, and records the choice in Result. The constructor stores the file names
 * and filter, attaches an owner and hides the button the mode leaves out. The button handlers act,
 * set Result and close the window. Closing the window any other way leaves Result at its default,
 * Cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Utility;
using UIUtility;
using System.Windows.Forms;
using System.IO;
namespace UIUtility.DefaultFileOpenDiagImpl
{
    /// <summary>
    /// FileOpenWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    internal partial class FileOpenWindow : Window
    {
        /// <summary>
        /// Defaults to Cancel, the enum's zero value, until Open or Save As succeeds.
        /// </summary>
        public FileOpenResult Result { get; private set; }

        public string SrcFileName{get; private set;}
        public string DstFileName { get; private set; }
        public string Filter { get; private set; }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern IntPtr GetActiveWindow();

        internal FileOpenWindow(Window owner, string messageBoxText, string caption, string srcFileName, string dstFileName, string filter, FileOpenMode openMode)
        {
            InitializeComponent();

          
                
            SrcFileName = srcFileName;
            DstFileName = dstFileName;
            Filter = filter;

            // 부모가 없는 경우 프레임워크에서 Null, 프로그램 상황에서 null입니다. MessageBot 참조
            if (owner == null)
            {
                // With no owner given, the thread's active window becomes the native owner, and
                // the main window is the fallback.
                IntPtr topHwnd = GetActiveWindow();
                if (topHwnd != IntPtr.Zero)
                {
                    System.Windows.Interop.WindowInteropHelper interop = new System.Windows.Interop.WindowInteropHelper(this);
                    interop.Owner = topHwnd;
                }
                else
                {
                    // 현재어플리케이션하 MainWindow 다름
                    this.Owner = System.Windows.Application.Current.MainWindow;
                }
            }
            else
            {
                this.Owner = owner;
            }

            this.Title = caption;
            this.MessageText.Text = messageBoxText;

            
            

            switch (openMode)
            {
                case FileOpenMode.Open:
                    // Hidden keeps the button's space in the layout; OpenAndSaveAs and any other
                    // mode show both buttons.
                    SaveAsButton.Visibility = System.Windows.Visibility.Hidden;
                    break;

                case FileOpenMode.SaveAs:
                    OpenButton.Visibility = System.Windows.Visibility.Hidden;
                    break;

                default:
                    break;
            }
        }

        private void SaveAsButton_Click(object sender, RoutedEventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);

                dialog.Filter = this.Filter;
                dialog.FileName = this.DstFileName;

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string fileName = dialog.FileName;
                    // Overwrites an existing target. Result is set and the window closed only
                    // after the copy returns, so a failing copy leaves the dialog open.
                    try
                    {
                        System.IO.File.Copy(this.SrcFileName, fileName, true);
                    }
                    catch (Exception ex)
                    {
                        if (!(ex is IOException) && !(ex is UnauthorizedAccessException))
                            throw;
                        LogMgr.Instance.LogException(ex, "1.0.0.0");
                        return;
                    }
                    
                    this.Result = FileOpenResult.SaveAs;
                    this.Close();
                }
            }
        }

        private void OpenButton_Click(object sender, RoutedEventArgs e)
        {
            // With no source file name, the click does nothing and the dialog stays open.
            if (!string.IsNullOrEmpty(this.SrcFileName))
            {
                try
                {
                    // Launches the file through the shell's file association. A failure is logged,
                    // and the choice still counts as Open.
                    System.Diagnostics.Process.Start(this.SrcFileName);
                }
                catch (Exception ex)
                {
                    LogMgr.Instance.LogException(ex, "1.0.0.0");
                }               
                this.Result = FileOpenResult.Open;
                this.Close();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Result stays at Cancel.
            this.Close();
        }
    }
}
