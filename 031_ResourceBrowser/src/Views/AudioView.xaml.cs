/*
 * Shows an audio resource and plays it through the AudioConvertPlayer passed to the constructor,
 * which this view uses but does not create. A horizontal swipe on contentGrid, as a touch
 * manipulation or a left-button drag, goes through CanPageTurn. A move right turns to the previous
 * item and a move left turns to the next, each only when the view model allows that direction.
 * Play checks that the file exists and then hands the resource's Tag to StartOrStop. Stop stops
 * the shared player.
 */
using AudioUtility;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UIUtility;

namespace ResourceBrowser.Views
{
    /// <summary>
    /// AudioView.xaml 的交互逻辑
    /// </summary>
    public partial class AudioView : UserControl, IBaseView
    {
        /// <summary>
        /// Comes from the caller, so Load, Play and Stop here act on an instance that other holders
        /// also see.
        /// </summary>
        private AudioConvertPlayer audioConvertPlayer;

        public AudioView(IBrowseHandler iBrowseHandler, AudioConvertPlayer audioPlayer)
        {
            InitializeComponent();
            audioConvertPlayer = audioPlayer;
            ViewModel = new AudioViewModel(iBrowseHandler);

            // Manipulation must be enabled on the grid, or ManipulationCompleted never fires for
            // touch swipes.
            contentGrid.IsManipulationEnabled = true;
            contentGrid.ManipulationCompleted += contentGrid_ManipulationCompleted;
            contentGrid.MouseLeftButtonDown += contentGrid_MouseLeftButtonDown;
            contentGrid.MouseLeftButtonUp += contentGrid_MouseLeftButtonUp;
        }

        /// <summary>
        /// Set on button down and read on button up; only its X difference from the release point
        /// is used.
        /// </summary>
        Point startPoint;
        private bool isLeftButtonDown;
        private void contentGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point clickPoint = e.GetPosition(contentGrid);
            contentImage.ReleaseMouseCapture();
            if (!isLeftButtonDown)
            {
                return;
            }
            isLeftButtonDown = false;
            // A positive difference is a drag to the right and goes to the previous item, a
            // negative one goes to the next, and zero does nothing.
            var x = clickPoint.X - startPoint.X;
            if (x > 0)
            {
                if (CanPageTurn(x))
                {
                    if (ViewModel.CanPrevious)
                    {
                        ViewModel.Previous();
                    }
                }
            }
            else if (x < 0)
            {
                if (CanPageTurn(x))
                {
                    if (ViewModel.CanNext)
                    {
                        ViewModel.Next();
                    }
                }
            }
        }

        private void contentGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            startPoint = e.GetPosition(contentGrid);
            isLeftButtonDown = true;
            // Capture keeps the button-up event coming to the image, so it bubbles to contentGrid
            // even when the pointer is released outside the grid.
            contentImage.CaptureMouse();
        }

        private void contentGrid_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // The total translation of the whole gesture is used, with the same direction rule as
            // the mouse handler.
            var x = e.TotalManipulation.Translation.X;
            if (x > 0)
            {
                if (CanPageTurn(x))
                {
                    if (ViewModel.CanPrevious)
                    {
                        ViewModel.Previous();
                    }
                }
            }
            else if (x < 0)
            {
                if (CanPageTurn(x))
                {
                    if (ViewModel.CanNext)
                    {
                        ViewModel.Next();
                    }
                }
            }
        }

        /// <summary>
        /// The move must exceed a quarter of the grid's actual width in either direction. Example:
        /// on an 800-wide grid, 201 or -201 turns the page, while 200 or 0 returns false.
        /// </summary>
        private bool CanPageTurn(double x)
        {
            var isDragEnd = false;

            if (x > 0)
            {
                if (x > contentGrid.ActualWidth / 4)
                    isDragEnd = true;
            }
            else if (x < 0)
            {
                if (-x > contentGrid.ActualWidth / 4)
                    isDragEnd = true;
            }
            return isDragEnd;

        }

        #region IBaseView 接口

        public AudioViewModel ViewModel
        {
            get { return this.DataContext as AudioViewModel; }
            set { this.DataContext = value; }
        }

        public void Play()
        {
            // A missing file shows a warning and leaves the player untouched.
            if (!File.Exists(ViewModel.ResourceFile.FileFullName))
            {
                Notification.Notify("文件不存在", "", HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Warning, true, 2000);
                return;
            }
            // Tag is cast with as, so a Tag that is not an IAudioArg reaches StartOrStop as null
            // and nothing happens.
            StartOrStop(ViewModel.ResourceFile.Tag as IAudioArg);
        }

        public void Pause()
        {
        }

        public void Stop()
        {
            audioConvertPlayer.Stop();
        }

        #endregion

        /// <summary>
        /// Arguments are compared by reference. If the same argument is already started, it is only
        /// loaded again. If it is the same but not started, or it is a different argument, it is
        /// loaded and then Play(1) is called.
        /// </summary>
        public void StartOrStop(IAudioArg audioArg)
        {
            if (audioArg != null)
            {
                if (audioConvertPlayer.LastAudioArg == audioArg && audioConvertPlayer.LastAudioArg != null)// 重复的音频文件判断
                {
                    if (audioConvertPlayer.Started)// 正在播放
                    {
                        audioConvertPlayer.Load(audioArg);
                    }
                    else// 暂停播放
                    {
                        audioConvertPlayer.Load(audioArg);
                        audioConvertPlayer.Play(1);
                    }
                }
                else // 新的音频文件
                {
                    audioConvertPlayer.Load(audioArg);
                    audioConvertPlayer.Play(1);
                }
            }
        }
    }
}
