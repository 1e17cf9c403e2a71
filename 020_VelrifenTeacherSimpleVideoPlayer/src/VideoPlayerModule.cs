/*
 * Keeps a per-class list of video notices and shows it in a maximized dialog window. A
 * timer-driven poll fetches the live list for the current class and device through the adaptor and
 * converts each entry to a VideoNoticeInfo. It stores these through the DAO, and each newly added
 * notice is pushed onto the UI thread. There it either enters the open window's list or raises the
 * RedDot counter when no window is open. Init must set a nonzero class before the poll runs,
 * Release stops it by zeroing that class, and a VideoPushEvent or Show shortens the wait to the
 * next poll.
 */
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.TeacherSimple.Infrastructure.Events;
using Velrifen.TeacherSimple.Infrastructure.Models;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.VideoPlayer.Dao;
using Velrifen.TeacherSimple.VideoPlayer.Models;
using Velrifen.TeacherSimple.VideoPlayer.Views;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using UIUtility;
using Utility.Serialize;
using WindowGlows;

namespace Velrifen.TeacherSimple.VideoPlayer
{
    [Export(typeof(IVideoPlayerModule))]
    [ModuleExExport(typeof(IVideoPlayerModule), typeof(VideoPlayerModule))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class VideoPlayerModule : NotificationObject, IVideoPlayerModule, IModule
    {
        /// <summary>
        /// The dialog hosting televisionView; it exists only while the window is open and is set to
        /// null in W_Closing.
        /// </summary>
        Window w;
        IEventAggregator eventAggregator;
        VideoNoticeDao videoNoticeDao;
        /// <summary>
        /// The view is non-null only while the window is open, and Timer_Elapsed uses that to
        /// choose between inserting into the list and raising RedDot.
        /// </summary>
        TelevisionView televisionView;
        ClassBrandAdaptor classBrandAdaptor;
        Timer timer;

        /// <summary>
        /// Zero means no class is active: Timer_Elapsed skips fetching and does not restart the
        /// timer.
        /// </summary>
        int currentClassID;
        string currentDeviceID;
        /// <summary>
        /// Optional import, so ClassNotify is called only when a launcher module is present.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        ILauncherModule launcherModule;

        [ImportingConstructor]
        public VideoPlayerModule(IEventAggregator iEventAggregator)
        {
            eventAggregator = iEventAggregator;
            eventAggregator.GetEvent<VideoPushEvent>().Subscribe(OnVideoPush);
            // Notice data lives under the base directory's Data folder, or its test subfolder when
            // the net option reports test mode.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            NetOption netOption = OptionMgr.Instance.GetSettings<NetOption>();
            if (netOption.IsTest()) path = Path.Combine(path, "test");
            videoNoticeDao = new VideoNoticeDao(path);
            classBrandAdaptor = new ClassBrandAdaptor(netOption.AdaptHttpUrl);
            timer = new Timer();
            // An interval of 1 ms acts as a marker meaning "poll right away", which Timer_Elapsed
            // reads to choose the next interval.
            timer.Interval = 1;
            timer.Elapsed += Timer_Elapsed;

        }

        /// <summary>
        /// Runs on a timer thread, so any UI work is marshalled through the dispatcher. After a
        /// push sets the interval to 1, the timer fires at once, then once more after 1000 ms, then
        /// settles at the long interval.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            timer.Stop();
            if (timer.Interval == 1)
                timer.Interval = 1000;
            else
                timer.Interval = 1200000;//20分钟
            // Copied to locals so one poll uses a matching class and device even if Init or
            // Release changes the fields meanwhile.
            int classID = currentClassID;
            string deviceID = currentDeviceID;
            if(classID != 0)
            {
                List<Adaptor.Common.Models.NoticeLiveModel> models = null;
                try
                {
                    // A failed request leaves models null, so the poll adds nothing and only
                    // reschedules.
                    models = classBrandAdaptor.GetLiveList(classID, deviceID);
                }
                catch { }
                if (models != null)
                {
                    long localTime = TimeHelper.DateTimeToUTC(DateTime.Now);
                    List<VideoNoticeInfo> vs = new List<VideoNoticeInfo>();
                    foreach (Adaptor.Common.Models.NoticeLiveModel noticeAdaptorModel in models)
                    {
                        VideoNoticeInfo vn = new VideoNoticeInfo();

                        vn.BrandDeviceID = deviceID;
                        vn.ClassID = classID;
                        vn.LocalTime = localTime;
                        long mid = 0;
                        // An id or time that does not parse ends the loop, so entries after it in
                        // this response are not converted; those already built are still stored.
                        if (!long.TryParse(noticeAdaptorModel.id, out mid))
                            break;
                        vn.MsgID = mid;
                        try
                        {
                            vn.PlayTime = long.Parse(noticeAdaptorModel.time);
                            // createTime is multiplied by 1000, the same scaling AddDefaultVideo
                            // applies to TimeSpan, so list sorting compares like values.
                            vn.TimeSpan = long.Parse(noticeAdaptorModel.createTime) * 1000;
                        }
                        catch
                        {
                            break;
                        }
                        vn.Title = noticeAdaptorModel.title;
                        vn.Url = noticeAdaptorModel.url;
                        vs.Add(vn);
                    }
                    // Stored in ascending MsgID order. Only entries for which Add returns a
                    // positive value raise a notification, so entries the DAO does not add stay
                    // silent.
                    foreach (VideoNoticeInfo videoNoticeInfo in vs.OrderBy(x => x.MsgID))
                    {
                        if (videoNoticeDao.Add(videoNoticeInfo) > 0)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (launcherModule != null)
                                    launcherModule.ClassNotify(NoticeTypes.Video);
                                if (televisionView != null)
                                {
                                    VideoMsgModel vmm = new VideoMsgModel();
                                    vmm.VideoMsg = videoNoticeInfo;
                                    // The open list is kept newest first. An item goes before the
                                    // first entry that is not newer than it, or at the end.
                                    if (televisionView.ViewModel.Videos.Count == 0)
                                        televisionView.ViewModel.Videos.Add(vmm);
                                    else
                                    {
                                        // Example: existing TimeSpans 9000, 5000, 5000 and a new
                                        // 5000 stop the scan at index 1, so the new item lands
                                        // ahead of the equal ones.
                                        int index = 0;
                                        while (index < televisionView.ViewModel.Videos.Count && televisionView.ViewModel.Videos[index].VideoMsg.TimeSpan > vmm.VideoMsg.TimeSpan)
                                            index++;
                                        televisionView.ViewModel.Videos.Insert(index, vmm);
                                    }
                                }
                                else
                                    RedDot++;
                            }));
                        }
                    }
                }
            }
            // Reads the field, not the local, so a Release during the fetch keeps the timer
            // stopped.
            if (currentClassID != 0)
                timer.Start();
        }

        /// <summary>
        /// Only shortens the interval and does not start the timer, so a push has no effect while
        /// no class is active.
        /// </summary>
        private void OnVideoPush(NoticeModel noticeModel)
        {
            timer.Interval = 1;
        }

        bool isStarted;
        public bool IsStarted
        {
            get { return isStarted; }
            private set { isStarted = value; RaisePropertyChanged(() => this.IsStarted); }
        }

        int redDot;
        public int RedDot
        {
            get { return redDot; }
            private set { redDot = value; RaisePropertyChanged(() => this.RedDot); }
        }

        /// <summary>
        /// With reset, Release zeroes currentClassID, so the switch below always runs afterwards.
        /// Calling it again with the same class and no reset does nothing. Passing class 0 leaves
        /// one timer tick that fetches nothing and does not restart.
        /// </summary>
        public void Init(int classID, string deviceID, bool reset)
        {
            if (reset)
            {
                Release();
                videoNoticeDao.Clear();
            }
            if (currentClassID != classID)
            {
                Release();
                timer.Interval = 1;
                currentClassID = classID;
                currentDeviceID = deviceID;
                // Two defaults are added together, so the badge starts at 2 for a class with no
                // stored notices.
                this.RedDot = this.AddDefaultVideo(classID, deviceID) ? 2 : 0;
                timer.Start();
            }
        }

        /// <summary>
        /// Seeds two fixed notices only when the DAO holds none for this device and class, and
        /// returns true if either Add succeeded.
        /// </summary>
        private bool AddDefaultVideo(int classID, string deviceID)
        {
            bool bResult = false;
            if(videoNoticeDao.GetFirst(deviceID, classID, 1).Count == 0)
            {
                VideoNoticeInfo videoNoticeInfo = new VideoNoticeInfo();
                long localTime = TimeHelper.DateTimeToUtcS(DateTime.Now);
                videoNoticeInfo.ClassID = classID;
                videoNoticeInfo.LocalTime = localTime * 1000;
                videoNoticeInfo.BrandDeviceID = deviceID;
                // Derived from the class: class 7 gives -70 here and -71 for the second item, so
                // the two ids differ from each other.
                videoNoticeInfo.MsgID = -classID * 10;
                videoNoticeInfo.PlayTime = localTime;
                videoNoticeInfo.TimeSpan = localTime * 1000;
                videoNoticeInfo.Title = "儿歌视频";
                videoNoticeInfo.Url = "http://www.4399er.com/xzt/ergelianbo/";
                if (videoNoticeDao.Add(videoNoticeInfo) > 0)
                    bResult = true;

                VideoNoticeInfo videoNoticeInfo2 = new VideoNoticeInfo();
                videoNoticeInfo2.ClassID = classID;
                videoNoticeInfo2.LocalTime = localTime * 1000;
                videoNoticeInfo2.BrandDeviceID = deviceID;
                videoNoticeInfo2.MsgID = -classID * 10 - 1;
                videoNoticeInfo2.PlayTime = localTime;
                videoNoticeInfo2.TimeSpan = localTime * 1000;
                videoNoticeInfo2.Title = "四川科教频道";
                videoNoticeInfo2.Url = "http://www.sctv.cn/live/SCJY/";
                if (videoNoticeDao.Add(videoNoticeInfo2) > 0)
                    bResult = true;
            }
            return bResult;
        }

        public void Show()
        {
            if (!IsStarted)
            {
                // Strips trailing slashes and backslashes from the base directory and makes it the
                // process's current directory before the view is built.
                string path = AppDomain.CurrentDomain.BaseDirectory.Trim(new char[] { '/' }).Trim(new char[] { '\\' });
                if (Environment.CurrentDirectory != path)
                    Directory.SetCurrentDirectory(path);                
                IsStarted = true;
                televisionView = ServiceLocator.Current.GetInstance<TelevisionView>();
                // Loads 20 notices plus one per unread item counted in RedDot, then clears the
                // badge because they are now shown.
                foreach (VideoNoticeInfo videoNoticeInfo in videoNoticeDao.GetFirst(currentDeviceID, currentClassID, 20 + RedDot))
                {
                    VideoMsgModel vmm = new VideoMsgModel();
                    vmm.VideoMsg = videoNoticeInfo;
                    televisionView.ViewModel.Videos.Add(vmm);
                }
                RedDot = 0;
                w = WindowFactory.CreateDialogNoCorner(televisionView, "视频直播");
                w.BorderThickness = new Thickness(0);
                w.WindowStyle = WindowStyle.None;
                GlowManager.SetInactiveGlowBrush(w, new SolidColorBrush(Colors.Black));
                GlowManager.SetActiveGlowBrush(w, new SolidColorBrush(Colors.Black));
                GlowManager.SetEnableGlow(w, true);
                w.Width = 1000;
                w.Height = 700;
                w.WindowState = WindowState.Maximized;
                w.ResizeMode = ResizeMode.CanResize;
                w.SizeToContent = System.Windows.SizeToContent.Manual;
                w.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                w.Closing += W_Closing;
            }
            // Each Show forces a quick poll, and a window already built is just shown again and
            // brought forward.
            timer.Interval = 1;
            w.Show();
            w.Activate();
            if (w.WindowState == WindowState.Minimized)
                w.WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Tears down the view and window so the next Show builds a fresh list from the DAO, and
        /// notices arriving meanwhile count into RedDot.
        /// </summary>
        private void W_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            IsStarted = false;
            televisionView.Clear();
            televisionView.Release();
            televisionView = null;
            w.Content = null;
            w = null;
        }

        /// <summary>
        /// Closing the window triggers W_Closing, which nulls w, so repeated calls are harmless.
        /// </summary>
        public void Close()
        {
            if (w != null)
                w.Close();
        }

        /// <summary>
        /// Zeroing currentClassID together with stopping the timer keeps a poll already running
        /// from restarting it.
        /// </summary>
        public void Release()
        {
            Close();
            classBrandAdaptor.Stop();
            currentClassID = 0;
            currentDeviceID = null;
            timer.Stop();
            RedDot = 0;
        }

        /// <summary>
        /// Creates an empty file beside the executable if missing and points this process's ComSpec
        /// variable at it, so lookups of ComSpec in this process's environment resolve to that
        /// file.
        /// </summary>
        public void Initialize()
        {
            string cmd = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dummy_cmd.exe");
            if (!File.Exists(cmd))
            {
                File.Create(cmd).Close();
            }
            Environment.SetEnvironmentVariable("ComSpec", cmd);
        }
    }
}
