/*
 * Plays one local video file at a time in a WinForms panel hosted in WPF, with frames drawn by
 * SDLRender from the nVLC player's custom renderer. Start opens a file directly when nothing is
 * playing. Otherwise it records the file in waits and stops the current playback on a worker task.
 * The player's stopped event then clears the playing flags and opens the first waiting file.
 * Player callbacks for time, position, duration and end update the view model and slider through
 * the dispatcher, while isDrag and isStopping gate seeking and the play button. The remaining
 * handlers move, maximize or close the hosting window from the top strip of the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Velrifen.TeacherSimple.UICommon.MyUtility;

namespace Velrifen.TeacherSimple.UICommon.Controls
{
    /// <summary>
    /// 简易的视频播放
    /// </summary>
    public partial class SimpleVideoView : UserControl
    {

        /// <summary>
        /// SDL渲染器，渲染播放的画面
        /// </summary>
        SDLRender sdlRender;

        /// <summary>
        /// Factory and player are created once in the constructor and reused for every file; in the
        /// designer both stay null.
        /// </summary>
        Declarations.IMediaPlayerFactory m_factory;     //IMediaPlayerFactory播放工厂
        Declarations.Players.IVideoPlayer m_player;     //IVideoPlayer视频播放器
        /// <summary>
        /// Media of the most recently opened file; OpenFile replaces it, and the play button
        /// reopens it after a stop.
        /// </summary>
        Declarations.Media.IMediaFromFile m_media;      //IMediaFromFile媒体信息

        /// <summary>
        /// 标记是否正在停止播放
        /// </summary>
        bool isStopping;

        /// <summary>
        /// 标记是否正在拖拽
        /// </summary>
        bool isDrag;

        /// <summary>
        /// 记录鼠标位置X (wfpanel)
        /// </summary>
        int startX;

        /// <summary>
        /// 记录鼠标位置Y (wfpanel)
        /// </summary>
        int startY;

        /// <summary>
        /// Files waiting for the current playback to stop; Stop leaves at most one entry, Start
        /// during a stop replaces it, and Events_PlayerStopped opens only the first.
        /// </summary>
        List<String> waits = new List<string>();
        /// <summary>
        /// 初始化类SimpleVideoView
        /// </summary>
        public SimpleVideoView()
        {
            InitializeComponent();
            this.ViewModel = new SimpleVideoViewModel();

            // ParentWindow can only be found once the control sits in a window, so it is filled on
            // Loaded rather than here.
            this.Loaded += SimpleVideoView_Loaded;

            // In the designer no player, renderer or directory change is made, so the player
            // fields stay null there.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) == false)
            {
                // Trailing '/' and '\' are trimmed from the base directory before it is compared
                // with and made the current directory, so relative paths used afterwards resolve
                // against the application folder.
                var dir = AppDomain.CurrentDomain.BaseDirectory.Trim(new Char[] { '/' }).Trim(new Char[] { '\\' });
                if (Environment.CurrentDirectory != dir)
                {
                    System.IO.Directory.SetCurrentDirectory(dir);
                }

                m_factory = new Implementation.MediaPlayerFactory(false, false);
                m_player = m_factory.CreatePlayer<Declarations.Players.IVideoPlayer>(); 

                //初始化  
                sdlRender = new UICommon.MyUtility.SDLRender(wfPanel);
                // The renderer is bound to the player's custom renderer once, before any file is
                // opened; OpenFile later only calls Start with each file's frame size.
                sdlRender.Initialize(m_player.CustomRendererEx);

                //注册视频事件
                m_player.Events.PlayerPositionChanged += Events_PlayerPositionChanged;
                // Each handler below posts its work through Dispatcher.BeginInvoke, so view-model
                // and control updates happen on the UI thread whichever thread raises the event.
                m_player.Events.TimeChanged += Events_TimeChanged;
                m_player.Events.MediaEnded += Events_MediaEnded;
                m_player.Events.PlayerStopped += Events_PlayerStopped;

            }
            //为Slider注册事件
            this.videoSlider.AddHandler(Slider.MouseLeftButtonDownEvent, new MouseButtonEventHandler(videoSlider_MouseLeftButtonDown), true);

        }

        void SimpleVideoView_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel.ParentWindow == null)
            {
                this.ViewModel.ParentWindow = Window.GetWindow(this);
            }
        }

        /// <summary>
        /// 视图-视图模型直接绑定
        /// </summary>
        public SimpleVideoViewModel ViewModel
        {
            // Returns null if DataContext holds another type; the handlers here all assume it
            // holds the view model.
            get { return this.DataContext as SimpleVideoViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// 播放时间改变
        /// </summary>
        private void Events_TimeChanged(object sender, Declarations.Events.MediaPlayerTimeChanged e)
        {
            // Example: NewTime 125000 ms gives TotalMinutes 2.08, floored to "02", and Seconds 5,
            // so "02:05"; minutes are not wrapped at an hour, so 3725000 ms shows "62:05".
            TimeSpan ts = TimeSpan.FromMilliseconds(e.NewTime);
            this.Dispatcher.BeginInvoke(new Action(() =>
            {

                this.ViewModel.CurrentTime = string.Format("{0}:{1}",
                    Math.Floor(ts.TotalMinutes).ToString().PadLeft(2,'0'),
                    ts.Seconds.ToString().PadLeft(2, '0'));
            }));
        }

        /// <summary>
        /// 进度条改变
        /// </summary>
        private void Events_PlayerPositionChanged(object sender, Declarations.Events.MediaPlayerPositionChanged e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // While the thumb is dragged, player updates are ignored so they don't pull it
                // away; NewPosition is a 0–1 fraction matching the slider's Minimum and Maximum.
                if (!this.isDrag)
                {
                    this.videoSlider.Value = e.NewPosition;
                }
            }));
        }

        /// <summary>
        /// 重置控件
        /// </summary>
        private void InitControls()
        {
            // Only the slider is reset; the time text and playing flags keep their values.
            this.videoSlider.Value = 0;
        }

        private void Events_PlayerStopped(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                //停止播放后，恢复播放按钮的状态
                this.ViewModel.IsPlayed = false;
                this.ViewModel.IsPaused = false;

                // isStopping is cleared before any waiting file is opened, so Start and Stop take
                // their normal paths again from here.
                this.isStopping = false;

                //停止渲染
                sdlRender.Stop();

                //如果有新视频要播放
                if (this.waits.Count > 0)
                {
                    // The first waiting file is opened on the UI thread right after rendering
                    // stops, completing the stop-then-open sequence that Start and Stop begin.
                    var container = this.waits[0];
                    this.waits.RemoveAt(0);
                    try
                    {
                        OpenFile(container);
                    }
                    catch (FormatException)
                    {
                    }
                    
                }
            }));
        }
 
        private void Events_MediaEnded(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // At the end of the media only the slider returns to zero; IsPlayed stays true, so
                // the play button takes its pause/resume branches rather than the reopen branch.
                InitControls();
            }));
        }

        private void OpenFile(String fileName)
        {
            // The frame size is read with MediaInfo before the file goes to the player, so the
            // renderer starts with the right dimensions.
            MediaInfoLib.MediaInfo MI = new MediaInfoLib.MediaInfo();
            MI.Open(fileName);
            // int.Parse throws if the first video stream's size is not an integer, and OpenFile
            // then ends before the renderer or player are touched.
            int width;
            int height;
            try
            {
                width = int.Parse(MI.Get(MediaInfoLib.StreamKind.Video, 0, "Sampled_Width"));
                height = int.Parse(MI.Get(MediaInfoLib.StreamKind.Video, 0, "Sampled_Height"));
            }
            catch
            {
                MI.Close();
                throw;
            }

            //【2014/2/7】要考虑到旋转
            double rotationAngle = 0;
            try
            {
                // A missing or non-numeric Rotation value makes Parse throw, and the empty catch
                // keeps the angle at 0.
                rotationAngle = double.Parse(MI.Get(MediaInfoLib.StreamKind.Video, 0, "Rotation"));
            }
            catch
            {
            }
            // For a 1920x1080 stream tagged 90 degrees, width becomes 1080 and height 1920, so the
            // renderer and view model get the upright, displayed size.
            if (rotationAngle == 90 || rotationAngle == 270)
            {
                int tmpInt = width;
                width = height;
                height = tmpInt;
            }

            //设置src与目标(dst)
            sdlRender.Start(width, height); 

            MI.Close();

            this.ViewModel.VideoWidth = width;
            this.ViewModel.VideoHeight = height;
            // A new media object is created for each file and its events subscribed; the previous
            // m_media is released once the new one is opened.
            var oldMedia = m_media;
            m_media = m_factory.CreateMedia<Declarations.Media.IMediaFromFile>(fileName);
            m_media.Events.DurationChanged += Events_DurationChanged;
            m_media.Events.StateChanged += Events_StateChanged;

            m_player.Open(m_media);
            if (oldMedia != null)
            {
                oldMedia.Events.DurationChanged -= Events_DurationChanged;
                oldMedia.Events.StateChanged -= Events_StateChanged;
                oldMedia.Dispose();
            }

            // The total time text arrives later through Events_DurationChanged, subscribed just
            // above.
            m_media.Parse(true);
            // Flags are set before Play, so the play button and Stop treat the file as playing
            // straight away.
            this.ViewModel.IsPlayed = true;
            this.ViewModel.IsPaused = false;
            //这里不sleep部分视频无法播放
            System.Threading.Thread.Sleep(200);
            m_player.Play();
        }

        /// <summary>
        /// 状态改变
        /// </summary>
        private void Events_StateChanged(object sender, Declarations.Events.MediaStateChange e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
            }));
        }

        /// <summary>
        /// 设置总长度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Events_DurationChanged(object sender, Declarations.Events.MediaDurationChange e)
        {
            // Same mm:ss formatting as Events_TimeChanged, e.g. 90000 ms gives "01:30".
            TimeSpan ts = TimeSpan.FromMilliseconds(e.NewDuration);
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ViewModel.TotalTime = string.Format("{0}:{1}",
                   Math.Floor(ts.TotalMinutes).ToString().PadLeft(2, '0'),
                   ts.Seconds.ToString().PadLeft(2, '0'));
            }));
        }

        /// <summary>
        /// 播放或暂停
        /// </summary>
        private void playButton_Click(object sender, RoutedEventArgs e)
        {
            // Three states: playing → pause, paused → resume, stopped with a media still loaded →
            // reopen that media and play it; nothing happens while a stop is pending.
            if (this.ViewModel.IsPlayed && !isStopping && !this.ViewModel.IsPaused)
            {
                m_player.Pause();
                this.ViewModel.IsPaused = true;
            }
            else if (this.ViewModel.IsPlayed && !isStopping && this.ViewModel.IsPaused)
            {
                m_player.Play();
                this.ViewModel.IsPaused = false;
            }
            else if (!this.ViewModel.IsPlayed && !isStopping && m_player != null && m_media != null)
            {
                System.Threading.Thread.Sleep(200);
                m_player.Open(m_media);
                m_player.Play();
                this.ViewModel.IsPlayed = true;
                this.ViewModel.IsPaused = false;
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop(String fileName)
        {
            // Does nothing unless something is playing and no stop is pending; in that case
            // fileName is not queued either.
            if (!this.isStopping && this.ViewModel.IsPlayed)
            {
                this.isStopping = true;
                // Any earlier waiting file is dropped, so only the latest one opens after the
                // stop; a null or empty name just stops.
                this.waits.Clear();
                if (!String.IsNullOrEmpty(fileName))
                {
                    this.waits.Add(fileName);
                }
                //异步去停止播放
                Task.Factory.StartNew(new Action(() =>
                {
                    // The stop runs on a worker task so the UI thread isn't held; its completion
                    // is handled in Events_PlayerStopped.
                    if (m_player != null)
                    {
                        m_player.Stop();
                    }
                }));
            }
        }

        /// <summary>
        /// 鼠标在进度条上点击
        /// </summary>
        private void videoSlider_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.isDrag)
            {
                Point currentP = e.GetPosition(this.videoSlider);
                if (this.ViewModel.IsPlayed && !this.isStopping)
                {
                    // Example: a click 150 px from the left of a 600 px wide slider gives 0.25,
                    // sent to the player and shown on the slider at once.
                    float newPosition = (float)(currentP.X / this.videoSlider.ActualWidth);
                    m_player.Position = newPosition;
                    this.videoSlider.Value = newPosition;
                }

            }
            e.Handled = true;
        }

        /// <summary>
        /// 进度条停止拖拽
        /// </summary>
        private void videoSlider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            if (this.ViewModel.IsPlayed && !this.isStopping)
            {
                // The thumb's final value becomes the new position; isDrag is cleared afterwards
                // in every case so position updates resume.
                m_player.Position = (float)(this.videoSlider.Value);
            }
            this.isDrag = false;
            e.Handled = true;
        }

        /// <summary>
        /// 进度条开始拖拽
        /// </summary>
        private void videoSlider_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            // Cleared in videoSlider_DragCompleted; while set, position updates and clicks leave
            // the slider alone.
            this.isDrag = true;
        }

        /// <summary>
        /// 开始
        /// </summary>
        public void Start(String fileName)
        {
            //如果前面播放停止了
            if (this.isStopping)
            {
                // A stop is pending, so the file replaces any waiting one and is opened later by
                // Events_PlayerStopped.
                this.waits.Clear();
                this.waits.Add(fileName);
            }
            else
            {
                //如果显示出来了
                if (this.ViewModel.IsPlayed)
                {
                    // Stop queues fileName and stops asynchronously; the file opens once the
                    // player reports that it has stopped.
                    Stop(fileName);
                }
                else
                {
                    OpenFile(fileName);
                }
            }

        }

 
        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes the whole hosting window, not just this control.
            Window window = Window.GetWindow(this);
            window.Close();
        }

        private void maxOrNormalButton_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window.WindowState == WindowState.Maximized)
            {
                window.WindowState = WindowState.Normal;
            }
            else
            {
                window.WindowState = WindowState.Maximized;
            }
        }

        private void mainGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //双击和拖动不能同时触发
            if (e.ClickCount != 2 && e.ButtonState == MouseButtonState.Pressed)
            {
                Point pos = e.GetPosition(this.mainGrid);
                // Only presses in the top 50 px of mainGrid drag the window; the ButtonState check
                // ensures the left button is still down, which DragMove requires.
                if (pos.Y < 50)
                {
                    Window window = Window.GetWindow(this);
                    window.DragMove();
                }
            }
        }


        private void winHost_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //双击和拖动不能同时触发
            if (e.ClickCount != 2 && e.ButtonState == MouseButtonState.Pressed)
            {
                // Position is measured against mainGrid, so the strip is the same 50 px as in
                // mainGrid_MouseLeftButtonDown.
                Point pos = e.GetPosition(this.mainGrid);
                if (pos.Y < 50)
                {
                    Window window = Window.GetWindow(this);
                    window.DragMove();
                }
            }
        }


        private void wfPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // e.Y is in panel coordinates; the offset from the point saved in wfPanel_MouseDown is
            // added to the window position, e.g. pressing at (100,20) and moving to (130,25)
            // shifts it 30 right and 5 down.
            if (e.Button == System.Windows.Forms.MouseButtons.Left && e.Y < 50)
            {
                Window window = Window.GetWindow(this);
                window.Left = window.Left + (e.X - this.startX);
                window.Top = window.Top + (e.Y - this.startY);
            }
            

        }

        private void wfPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Remembers the press point in panel coordinates for wfPanel_MouseMove.
                this.startX = e.X;
                this.startY = e.Y;
            }
        }

        private void wfPanel_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only double clicks below the top 50 px of the panel toggle maximize; the strip above
            // is used for dragging.
            if (e.Y > 50)
            {
                Window window = Window.GetWindow(this);
                if (window.WindowState == WindowState.Maximized)
                {
                    window.WindowState = WindowState.Normal;
                }
                else
                {
                    window.WindowState = WindowState.Maximized;
                }
            }
        }

    }
    
}
