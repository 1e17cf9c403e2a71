using System;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Diagnostics;
using UIUtility;

namespace Velrifen.TeacherSimple.Launcher.Views
{
    /// <summary>
    /// UpgradeView.xaml 的交互逻辑
    /// </summary>
    public partial class UpgradeView : UserControl
    {

        private string upgradeSavePath;

        /// <summary>
        /// Checked before each read, so setting it stops the copy loop at the next chunk.
        /// </summary>
        private bool isCancel = false;

        /// <summary>
        /// Kept in a field so Cancel, called from the UI thread, can abort the request the
        /// background thread is using.
        /// </summary>
        private HttpWebRequest request = null;

        public UpgradeView()
        {
            this.InitializeComponent();
            // The view model is created here rather than imported; VersionData must be set on it
            // before the download button is clicked.
            this.ViewModel = new UpgradeViewModel();

            this.upgradeSavePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Upgrade", "upgrade.exe");
        }

        /// <summary>
        /// Abort makes a pending GetResponse or Read in HttpGetFile throw WebException, which sends
        /// the download into its failure path; any exception from Abort itself is ignored.
        /// </summary>
        public void Cancel()
        {
            this.isCancel = true;
            try
            {
                if (request != null)
                {
                    request.Abort();
                }
            }
            catch
            {

            }
        }

        public UpgradeViewModel ViewModel
        {
            get { return this.DataContext as UpgradeViewModel; }
            set { this.DataContext = value; }
        }

        private void DownloadButton_Click(object sender, RoutedEventArgs e)
        {
            var url = this.ViewModel.VersionData.url;
            BackgroundThread.Run(
                () =>
                {
                    HttpGetFile(url, this.upgradeSavePath);
                },
                null
             );
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }

        private void InstallButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If starting the installer throws, the main window stays open and the message is
                // shown on mainGrid for two seconds.
                Process.Start(this.upgradeSavePath);
                Application.Current.MainWindow.Close();
            }
            catch (Exception ex)
            {
                UIUtility.Notification.Notify(this.mainGrid, ex.Message , NotifyIcon.Information, 2000);
            }
        }

        /// <summary>
        /// 从Web中获取文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="savePath"></param>
        private void HttpGetFile(string url, string savePath)
        {
            // Stored in the field before any network call, so a Cancel arriving during GetResponse
            // can abort it.
            request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            HttpWebResponse response = null;
            Stream fileStream = null;
            try
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.ViewModel.IsDownloading = true;
                }));

                response = (HttpWebResponse)request.GetResponse();

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.ViewModel.Message = "开始下载";
                    this.ViewModel.Progress = 0;
                    // ContentLength is -1 when the server sends no length; the percentage below
                    // then stays at 0.
                    this.ViewModel.TotalLength = response.ContentLength;
                }));

                fileStream = response.GetResponseStream();

                // Creates the Upgrade folder on first use; File.Create then overwrites any earlier
                // installer.
                var updateInfo = new DirectoryInfo(System.IO.Path.GetDirectoryName(savePath));
                if (!updateInfo.Exists)
                {
                    updateInfo.Create();
                }

                using (FileStream sw = File.Create(savePath))
                {
                    byte[] btBuffer = new byte[1024 * 100];
                    int downloadLength = 0;
                    while (!this.isCancel)
                    {
                        // Reads up to 10 KB per call; a return of 0 means the stream has ended.
                        downloadLength = fileStream.Read(btBuffer, 0, 1024 * 10);
                        sw.Write(btBuffer, 0, downloadLength);

                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // Progress is accumulated on the UI thread, and a final zero-byte read
                            // adds nothing before the loop breaks.
                            this.ViewModel.Progress += downloadLength;
                            var percent = 0d;
                            if (this.ViewModel.TotalLength > 0)
                            {
                                percent = Math.Round(((double)this.ViewModel.Progress) * 100 / this.ViewModel.TotalLength, 2);
                            }
                            // Only argument {2} appears in the format, so the message shows just
                            // the percentage: 512000 of 1024000 bytes gives "50%".
                            this.ViewModel.Message = string.Format("{2}%", this.ViewModel.Progress, this.ViewModel.TotalLength, percent);
                        }));

                        // The check comes after the write and progress update, so the last call
                        // adds zero bytes before leaving the loop.
                        if (downloadLength <= 0)
                        {
                            break;
                        }
                    }
                }
                fileStream.Close();

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.ViewModel.IsCompleted = true;
                    this.ViewModel.Message = "下载完成";
                }));
            }
            catch (WebException)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.ViewModel.IsDownloading = false;
                }));

                // Removes the partially written file, so Install cannot start an incomplete
                // download.
                if (File.Exists(savePath))
                {
                    File.Delete(savePath);
                }

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.ViewModel.Message = "下载失败";
                    this.ViewModel.IsError = true;
                }));
            }
            finally
            {
                if (response != null)
                    response.Close();
                // Clears IsDownloading on every path, including success, after IsCompleted has
                // been set.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.ViewModel.IsDownloading = false;
                }));
            }
        }
    }
}
