/*
 * Code-behind for the recorder settings view: MEF supplies its SettingViewModel, which becomes the
 * DataContext, and every click handler reads the selected video from it. Play and save-as both
 * derive an .mp4 path beside the selected file, then open it through the shell or copy it, and
 * they log failures without showing them. Every handler expects the view to be hosted in a Window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace Velrifen.TeacherSimple.RecordScreen.Views
{
    /// <summary>
    /// SettingView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(SettingView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SettingView : UserControl
    {
        public SettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model is kept only as the DataContext, so the getter returns null if something
        /// of another type replaces the DataContext.
        /// </summary>
        [Import]
        public SettingViewModel ViewModel
        {
            get
            {
                return this.DataContext as SettingViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.SelectVideo==null)
            {
                return;
            }
            try
            {
                string dirName = Path.GetDirectoryName(ViewModel.SelectVideo.FullName);
                // The selected file's extension is swapped for .mp4 in the same folder, so
                // C:\rec\a.tmp becomes C:\rec\a.mp4; the selected file itself is never opened.
                string name = Path.GetFileNameWithoutExtension(ViewModel.SelectVideo.FullName) + ".mp4";
                string fileName= Path.Combine(dirName, name);

                System.Diagnostics.Process.Start(fileName);
            }
            catch (Exception ex)
            {
                Utility.LogMgr.Instance.LogException(ex, "1.0.0.0");
            }
        }

        void SaveAsButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.SelectVideo == null)
            {
                return;
            }
            try
            {
                string dirName = Path.GetDirectoryName(ViewModel.SelectVideo.FullName);
                string name = Path.GetFileNameWithoutExtension(ViewModel.SelectVideo.FullName) + ".mp4";
                string fileName = Path.Combine(dirName, name);

                using (System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog())
                {
                    dialog.FileName = name;
                    dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    dialog.Filter = "video(*.mp4;)|*.mp4;";

                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        string sFileName = dialog.FileName;

                        // An existing file at the chosen path is overwritten, and if the source
                        // .mp4 is missing the exception is only logged.
                        File.Copy(fileName, sFileName, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.LogMgr.Instance.LogException(ex, "1.0.0.0");
            }
        }

        void BeginButton_Click(object sender, RoutedEventArgs e)
        {
            // Version 6.1 passes the first test and any major version above 6 passes the second,
            // while 6.0 fails because its minor version is 0.
            if ((Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Version.Minor >= 1) || Environment.OSVersion.Version.Major > 6)
            {
                ViewModel.Result = true;
                // Result is already true when the window closes, and recording starts only after
                // Close returns.
                Window.GetWindow(this).Close();
                ViewModel.RecordScreen.Start();
            }
            else
            {
                UIUtility.Notification.Notify("仅支持win7及以上的系统", "");
            }
        }

        void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }

        private void HeaderBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, which is why the state is checked
            // first.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                Window.GetWindow(this).DragMove();
            }
        }
    }
}
