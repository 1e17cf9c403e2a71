/*
 * Shows a message about a file and lets the user either copy it to a location picked in a Windows
 * Forms save dialog or open it in its default program. The constructor stores the source path,
 * suggested file name and dialog filter that the button handlers read later. Each action sets
 * Result before closing, so callers read Result after the window has closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Controls;
using System.IO;
using System.Diagnostics;
using Utility;
using System.Windows.Forms;
using UIUtility;


namespace Velrifen.TeacherSimple.UIImpliment.Controls
{
    /// <summary>
    /// Interaction logic for FileOpenWindow.xaml
    /// </summary>
    public partial class FileOpenWindow : ModernWindow
    {
        /// <summary>
        /// Any openMode other than the two checked values leaves both the Save As and Open buttons
        /// visible.
        /// </summary>
        public FileOpenWindow(Window owner, string messageBoxText, string caption, string srcFileName, string dstFileName, string filter, UIUtility.FileOpenMode openMode)
        {
            InitializeComponent();
            this.Icon = WindowFactory.GetAppIcon();
            this.SrcFileName = srcFileName;
            this.DstFileName = dstFileName;
            this.Filter = filter;
            WindowFactory.SetOwner(owner, this);
            this.TitleTextBlock.Text = caption;
            // The header text is always set, but the window title keeps its existing value when
            // caption is null or empty.
            if (!string.IsNullOrEmpty(caption))
                this.Title = caption;
            this.MessageText.Text = messageBoxText;
            if (openMode == UIUtility.FileOpenMode.SaveAs)
            {
                this.OpenButton.Visibility = Visibility.Collapsed;
            }
            else if (openMode == UIUtility.FileOpenMode.Open)
            {
                this.SaveAsButton.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only the Save As and Open paths assign Result; Cancel and the X button leave it at its
        /// default enum value.
        /// </summary>
        public UIUtility.FileOpenResult Result { get; private set; }
        public string SrcFileName { get; private set; }
        public string DstFileName { get; private set; }
        public string Filter { get; private set; }

        private void SaveAsButton_Click(object sender, RoutedEventArgs e)
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                // The dialog opens on the desktop with DstFileName suggested; if the user cancels
                // it, nothing is copied and this window stays open.
                saveFileDialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                saveFileDialog.Filter = Filter;
                saveFileDialog.FileName = DstFileName;
                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string filename = saveFileDialog.FileName;
                    // The third argument lets an existing file at the chosen path be replaced. A
                    // failing copy is logged and leaves this window open.
                    try
                    {
                        File.Copy(SrcFileName, filename, true);
                    }
                    catch (Exception exp) when (exp is IOException || exp is UnauthorizedAccessException)
                    {
                        LogMgr.Instance.LogException(exp);
                        return;
                    }
                    Result = FileOpenResult.SaveAs;
                    this.Close();
                }
            }
        }

        private void OpenButton_Click(object sender, RoutedEventArgs e)
        {
            // With an empty source path the click does nothing and the window stays open.
            if (!string.IsNullOrEmpty(SrcFileName))
            {
                try
                {
                    // Passing a file path to Process.Start opens it with the program associated
                    // with its type; a failure is only logged, and Result is still set below.
                    Process.Start(SrcFileName);
                }
                catch (Exception exp)
                {
                    LogMgr.Instance.LogException(exp);
                }
                Result = FileOpenResult.Open;
                this.Close();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void HeaderBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is down, so the pressed state is checked
            // first.
            if (e.ButtonState == MouseButtonState.Pressed)
                Window.GetWindow(this).DragMove();
        }
    }
}
