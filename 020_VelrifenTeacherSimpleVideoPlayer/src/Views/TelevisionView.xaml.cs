/*
 * Hosts a broadcast video list and a playback area that shows either an embedded browser page or
 * local files played through an nVLC player drawn into videoRender. Selecting a list item
 * navigates the browser and starts a one-second timer that reports how long ago the item's play
 * time was. A second timer folds the controls after user input has been idle. Local playback
 * allows one media at a time: Start, Stop and Clear share a lock, a pending queue and a stopping
 * flag. The player's stopped event, marshalled to the UI thread, resets the flags and starts the
 * next queued item.
 */
using CefUtility.CefWinform;
using Velrifen.TeacherSimple.Infrastructure.Data;
using Velrifen.TeacherSimple.Infrastructure.Interface;
using Velrifen.TeacherSimple.Infrastructure.Net;
using Velrifen.TeacherSimple.VideoPlayer.Models;
using Velrifen.TeacherSimple.VideoPlayer.MyUtility;
using Microsoft.Practices.Prism.Events;
using Declarations;
using Implementation;
using Declarations.Events;
using Declarations.Media;
using Declarations.Players;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Microsoft.Win32;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using UIUtility;
using Utility.Serialize;
using Utility.SystemSupport;
namespace Velrifen.TeacherSimple.VideoPlayer.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared), Export(typeof(TelevisionView))]
    public partial class TelevisionView : UserControl
    {
        #region 字段
        /// <summary>
        /// Ticks once a second while a list item is selected, recomputing ViewModel.Duration from
        /// that item's play time.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Ticks once a second to check user idle time; it stops itself after folding the controls
        /// and is restarted on selection or unfold.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer handleDispatcherTimer;
        /// <summary>
        /// Created lazily on first load and only when IsWin7OrBetter is true; otherwise it stays
        /// null and Navigation opens addresses in an external process instead.
        /// </summary>
        CefWebBrowser cefWebBrowser;

        /// <summary>
        /// Guards the pending queue, the stopping flag and the IsPlayed and IsPaused transitions
        /// shared by Start, Stop, Clear and the stopped-event handler.
        /// </summary>
        Object locker = new Object();

        /// <summary>
        /// Builds both the player and every media object opened by Start.
        /// </summary>
        Declarations.IMediaPlayerFactory m_factory;
        Declarations.Players.IVideoPlayer m_player;
        /// <summary>
        /// Keeps the last opened media after a stop, which lets the play button replay it.
        /// </summary>
        Declarations.Media.IMedia m_media;

        //打开新的节目,需要是在当前没有节目播放的情况下,如果有节目正在播放,该节目会放到节点里面,等待节目停止时自动开始播放
        Queue<MediaModel> waits = new Queue<MediaModel>();

        //如果有节目停止播放,不需要其它进程再进行停止操作
        bool isStopping = false;

        /// <summary>
        /// The player's last asynchronous stop, which Release waits for before disposing.
        /// </summary>
        Task stopTask = Task.FromResult(0);
        #endregion
        public TelevisionView()
        {
            InitializeComponent();

            this.dispatcherTimer = new DispatcherTimer();
            this.dispatcherTimer.Interval = TimeSpan.FromSeconds(1);
            this.dispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);

            this.handleDispatcherTimer = new DispatcherTimer();
            this.handleDispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            this.handleDispatcherTimer.Tick += new EventHandler(HandleDispatcherTimer_Tick);

            // Player creation is skipped in the designer, so the designer never constructs the
            // native player.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // BaseDirectory ends with a separator while CurrentDirectory does not, so trailing
                // slashes are trimmed before comparing. The current directory is switched to the
                // application folder before the player factory is built, so relative lookups made
                // during construction resolve there.
                string path = AppDomain.CurrentDomain.BaseDirectory.Trim('/').Trim('\\');
                if (Environment.CurrentDirectory != path)
                {
                    Directory.SetCurrentDirectory(path);
                }

                m_factory = new MediaPlayerFactory(false, false);
                m_player = m_factory.CreatePlayer<Declarations.Players.IVideoPlayer>();
                // The renderer is attached once, before any media is opened, so every later Start
                // draws its frames into videoRender.
                this.videoRender.Initialize(m_player.CustomRendererEx);

                // Each handler below marshals its work to the UI thread with BeginInvoke before
                // touching the view model or the renderer.
                m_player.Events.PlayerPositionChanged += Events_PlayerPositionChanged;
                m_player.Events.TimeChanged += Events_TimeChanged;
                m_player.Events.MediaEnded += Events_MediaEnded;
                m_player.Events.PlayerStopped += Events_PlayerStopped;
            }

            this.Loaded += TelevisionView_Loaded;

            // A row's play button selects its row, which plays it.
            this.VideoListBox.CommandBindings.Add(new CommandBinding(VideoMsgModel.PlayCommand, (s, e) => this.VideoListBox.SelectedItem = e.Parameter));

            // The list popup's position comes from placePopup rather than from a standard
            // placement mode.
            this.VideoListPopup.CustomPopupPlacementCallback = placePopup;
        }


        /// <summary>
        /// Ignores the popup size, target size and offset, and returns a single placement at the
        /// target's top-left corner (0,0) with horizontal as the primary axis.
        /// </summary>
        public CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
        {
            Point point = new Point()
            {
                X = 0,
                Y = 0,
            };
            CustomPopupPlacement placement1 = new CustomPopupPlacement(point, PopupPrimaryAxis.Horizontal);
            return new CustomPopupPlacement[] { placement1 };
        }

        void TelevisionView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, so the null check keeps the browser from being
            // created twice. The browser starts on the local blank.html page.
            if (ViewModel.IsWin7OrBetter)
            {
                if (this.cefWebBrowser == null)
                {
                    this.cefWebBrowser = new CefWebBrowser();
                    this.cefWebBrowser.StartUrl = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "blank.html");
                    this.webHost.Child = this.cefWebBrowser;
                }
            }
        }

        void Events_TimeChanged(object sender, MediaPlayerTimeChanged e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The TimeSpan text is cut to eight characters. Example: 83500 ms formats as
                // 00:01:23.5000000, and the first eight characters give 00:01:23.
                this.ViewModel.CurrentTime = TimeSpan.FromMilliseconds(e.NewTime).ToString().Substring(0, 8);
            }));
            return;
        }

        void Events_PlayerPositionChanged(object sender, MediaPlayerPositionChanged e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
            }));
            return;
        }

        void Events_PlayerStopped(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Clears the last frame so the video area does not keep showing the stopped media.
                this.videoRender.Clear();

                // Resets the flags under the lock, then starts the oldest waiting media. Start
                // sees IsPlayed false here, so it opens the media at once instead of queuing it
                // again. Monitor locks are re-entrant, so Start's own lock on locker does not
                // block here.
                lock (locker)
                {
                    this.ViewModel.IsPlayed = false;
                    this.ViewModel.IsPaused = false;
                    isStopping = false;
                    if (this.waits.Count > 0)
                    {
                        MediaModel mediaModel = this.waits.Dequeue();
                        Start(mediaModel);
                    }
                }
            }));
            return;
        }

        void Events_MediaEnded(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
            }));
            return;
        }

        void OpenFile()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "video files(*.mp4,*.avi,*.flv)|*.mp4;*.avi;*.jpeg;*.flv|All files(*.*)|*.*";
            bool? result = openFileDialog.ShowDialog();
            if (result == true)
            {
                //打开文件一定只能打开一个,所以这次操作一定会停止队列中的所有内容
                Clear();

                MediaModel mediaModel = new MediaModel();
                mediaModel.IsFile = true;
                mediaModel.Uri = openFileDialog.FileName;
                // If something was playing, Clear has set isStopping, so Start queues this file
                // and the stopped handler plays it later. If nothing was playing, it opens at
                // once.
                Start(mediaModel);
            }
        }

        void Events_StateChanged(object sender, MediaStateChange e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
            }));
            return;
        }

        void Events_DurationChanged(object sender, MediaDurationChange e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Uses the same eight-character cut as CurrentTime. Example: a duration of 5400000
                // ms gives 01:30:00.
                this.ViewModel.TotalTime = TimeSpan.FromMilliseconds(e.NewDuration).ToString().Substring(0, 8);
            }));
            return;
        }

        /// <summary>
        /// 开始播放，不支持多节目同时播放,原因是两个播放界面之间实在是太难设置了,所以如果
        /// 有节目正在停止，会排队
        /// </summary>
        public void Start(MediaModel mediaModel)
        {
            // There are three cases. Playing with a stop pending queues the media. Not playing
            // opens and plays it. Playing with no stop pending throws, so callers must call Stop
            // or Clear first.
            lock (locker)
            {
                if (ViewModel.IsPlayed && isStopping) //有节目正在播放,并且有节目正在停止
                {
                    this.waits.Enqueue(mediaModel);
                    return;
                }

                if (!ViewModel.IsPlayed)
                {
                    if (m_media != null)
                    {
                        m_media.Events.DurationChanged -= Events_DurationChanged;
                        m_media.Events.StateChanged -= Events_StateChanged;
                        m_media.Dispose();
                    }
                    if (mediaModel.IsFile)
                    {
                        // Files use the file-specific media type; any other address uses the
                        // general media type.
                        m_media = m_factory.CreateMedia<Declarations.Media.IMediaFromFile>(mediaModel.Uri);
                    }
                    else
                    {
                        m_media = m_factory.CreateMedia<Declarations.Media.IMedia>(mediaModel.Uri);
                    }
                    // Handlers are attached to each new media object, and DurationChanged is what
                    // fills TotalTime.
                    m_media.Events.DurationChanged += Events_DurationChanged;
                    m_media.Events.StateChanged += Events_StateChanged;
                    m_player.Open(m_media);
                    m_media.Parse(true);

                    // The flags are set under the lock before Play, so a Stop called right
                    // afterwards sees a playing state.
                    ViewModel.IsPlayed = true;
                    ViewModel.IsPaused = false;

                    this.m_player.Play();
                }
                else
                {
                    throw new Exception("is playing");
                }
            }

        }

        public void Clear()
        {
            lock (locker)
            {
                // The queue is emptied first, so the stopped handler finds nothing to start and
                // Clear ends playback for good.
                this.waits.Clear();
                Stop();
            }
        }

        public void Stop()
        {
            lock (locker)
            {
                // A second Stop while one is pending does nothing, and so does Stop when nothing
                // is playing. The player's Stop runs on a thread-pool task, so the caller,
                // including the UI thread, is not held while it finishes. Events_PlayerStopped
                // resets the flags later.
                if (!isStopping)
                {
                    if (ViewModel.IsPlayed)
                    {
                        isStopping = true;
                        stopTask = Task.Factory.StartNew(() =>
                        {
                            if (m_player != null)
                            {
                                this.m_player.Stop();
                            }
                        });
                    }
                }
            }
        }


        private void HandleDispatcherTimer_Tick(object sender, EventArgs e)
        {
            // The idle count is divided by 1000 and compared with 3. Once it exceeds that, the
            // controls fold and the timer stops, so folding happens once until a selection or
            // unfold restarts it.
            if (LastInputHelper.GetIdleTick() / 1000 > 3)
            {
                this.ViewModel.IsFold = true;
                this.handleDispatcherTimer.Stop();
            }
        }

        /// <summary>
        /// The MEF import assigns the view model as DataContext. The getter returns null whenever
        /// DataContext holds anything else.
        /// </summary>
        [Import]
        public TelevisionViewModel ViewModel
        {
            get { return DataContext as TelevisionViewModel; }
            set { DataContext = value; }
        }

        public void Release()
        {
            if (this.cefWebBrowser != null)
            {
                // Disposes the embedded browser only if Loaded created one.
                this.cefWebBrowser.Dispose();
            }
            this.dispatcherTimer.Stop();
            this.handleDispatcherTimer.Stop();
            // The native objects are disposed only after a stop begun by Clear has ended.
            stopTask.ContinueWith(t =>
            {
                m_player.Dispose();
                if (m_media != null)
                    m_media.Dispose();
                m_factory.Dispose();
            });
        }

        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).WindowState = WindowState.Minimized;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }

        private void HeaderGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
                Window.GetWindow(this).DragMove();
        }


        /// <summary>
        /// A minimized window is also restored to Normal, so this button never maximizes directly
        /// from minimized.
        /// </summary>
        private void MaxOrRestoreButton_Click(object sender, RoutedEventArgs e)
        {
            Window mainWindow = Window.GetWindow(this);
            if (mainWindow.WindowState == System.Windows.WindowState.Normal)
            {
                mainWindow.WindowState = System.Windows.WindowState.Maximized;
            }
            else if (mainWindow.WindowState == System.Windows.WindowState.Maximized)
            {
                mainWindow.WindowState = System.Windows.WindowState.Normal;
            }
            else if (mainWindow.WindowState == System.Windows.WindowState.Minimized)
            {
                mainWindow.WindowState = System.Windows.WindowState.Normal;
            }
        }

        private void FoldButton_Click(object sender, RoutedEventArgs e)
        {
            // Unfolding restarts the idle timer. Calling Stop then Start resets its interval, so a
            // full second passes before the next idle check.
            ViewModel.IsFold = !ViewModel.IsFold;

            if (!ViewModel.IsFold)
            {
                handleDispatcherTimer.Stop();
                handleDispatcherTimer.Start();
            }
        }

        private void Navigation(string url)
        {
            // On Windows 7 or later the embedded browser navigates. Otherwise the address is
            // checked and then opened with Process.Start. Any failure, including a rejected
            // address, shows as an error notification for 2000 ms.
            if (ViewModel.IsWin7OrBetter)
            {
                cefWebBrowser.NavigateTo(url);
            }
            else
            {
                try
                {
                    if (!IsBrowsableUrl(url))
                    {
                        throw new ArgumentException("Unsupported url: " + url);
                    }
                    System.Diagnostics.Process.Start(url);
                }
                catch (Exception ex)
                {
                    Notification.Notify(ex.Message, "", HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Error, true, 2000);
                }
            }
        }

        /// <summary>
        /// Accepts absolute http and https addresses, and the application's own blank.html as a
        /// file URI, compared by full path without regard to case. Null, empty and relative
        /// strings, other schemes and other files return false.
        /// </summary>
        private static bool IsBrowsableUrl(string url)
        {
            Uri uri;
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return false;
            }
            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            {
                return true;
            }
            string blankPage = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "blank.html"));
            return uri.IsFile && string.Equals(Path.GetFullPath(uri.LocalPath), blankPage, StringComparison.OrdinalIgnoreCase);
        }

        private void VideoListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The previous item is marked not played before the new one is marked played, so the
            // flag moves with the selection.
            if (e.RemovedItems != null && e.RemovedItems.Count > 0)
            {
                (e.RemovedItems[0] as VideoMsgModel).IsPlayed = false;
            }

            VideoMsgModel view = this.VideoListBox.SelectedItem as VideoMsgModel;
            if (view != null)
            {
                view.IsPlayed = true;//因为是延迟播放,所以现在就认为播放了
                // Duration restarts at zero and the timer recomputes it each second. The idle
                // timer is also restarted, so the controls fold again after inactivity.
                ViewModel.Duration = 0;
                dispatcherTimer.Start();
                Navigation(view.VideoMsg.Url);
                handleDispatcherTimer.Stop();
                handleDispatcherTimer.Start();
            }
            else
            {
                // With nothing selected, as after the stop button clears the selection, the
                // browser shows the blank page and timing stops.
                Navigation(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "blank.html"));
                dispatcherTimer.Stop();
                ViewModel.Duration = 0;
            }
        }

        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            // In browser mode, this re-navigates to the first list item marked played, reloading
            // its page. In player mode, it pauses or plays.
            if (!ViewModel.IsVlc)
            {
                foreach (VideoMsgModel model in ViewModel.Videos)
                {
                    if (model.IsPlayed)
                    {
                        Navigation(model.VideoMsg.Url);
                        break;
                    }
                }
            }
            else
            {
                // Pauses only when media is playing, not paused, and no stop is pending.
                if (ViewModel.IsPlayed && !isStopping && !ViewModel.IsPaused)
                {
                    this.m_player.Pause();
                    ViewModel.IsPaused = true;
                }
                else if (ViewModel.IsPlayed && !isStopping && ViewModel.IsPaused && this.m_player != null)
                {
                    this.m_player.Play();
                    ViewModel.IsPaused = false;
                }
                else
                {
                    // Replays the last opened media after a stop, because m_media is kept. If no
                    // media has been opened yet, nothing happens.
                    if (!ViewModel.IsPlayed && !isStopping && this.m_player != null && this.m_media != null)
                    {
                        this.m_player.Play();
                        ViewModel.IsPlayed = true;
                        ViewModel.IsPaused = false;
                    }
                }
            }
        }

        private void StopButton_Click(object sender, RoutedEventArgs e)
        {
            // In browser mode, this clears the played flag and the selection, which fires
            // SelectionChanged and shows the blank page. In player mode, it stops playback and
            // drops any queued media.
            if (!ViewModel.IsVlc)
            {
                foreach (VideoMsgModel model in ViewModel.Videos)
                {
                    if (model.IsPlayed)
                    {
                        model.IsPlayed = false;
                        break;
                    }
                }
                this.VideoListBox.SelectedItem = null;
            }
            else
            {
                Clear();
            }
            return;
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            VideoMsgModel view = this.VideoListBox.SelectedItem as VideoMsgModel;
            if (view != null)
            {
                // PlayTime is converted by TimeHelper before the subtraction. A negative result,
                // such as a play time later than the local clock, shows as zero. Example: a play
                // time 90 seconds ago gives 90000.
                DateTime now = DateTime.Now;
                DateTime lastTime = TimeHelper.UTCToDateTimeS(view.VideoMsg.PlayTime);
                ViewModel.Duration = (now - lastTime).TotalMilliseconds;
                if (ViewModel.Duration < 0)
                {
                    ViewModel.Duration = 0;
                }
            }
        }

        private void OpenFileButton_Click(object sender, RoutedEventArgs e)
        {
            // Switches to player mode and replaces the browser page with the blank page before the
            // dialog opens. Both happen even if the dialog is cancelled.
            ViewModel.IsVlc = true;
            Navigation(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "blank.html"));
            OpenFile();
        }
    }

}
