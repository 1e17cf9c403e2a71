/*
 * Binds this display to a class, receives teacher notices, stores them locally and shows them with
 * sender portraits and video previews. Show builds the view and the NoticeManager and subscribes
 * to its receive, unbind, change-binding and first-class-info events. Show then either starts from
 * the saved binding or asks the server for one. OnStart starts the video parser, the notice
 * manager, the downloader and the sender-lookup pool. A timer refreshes the class's user list at a
 * rising interval. Sender lookups and portrait downloads are matched back to waiting notices
 * through two dictionaries, noticeDic and userDic, which are only changed inside Dispatcher
 * callbacks or UI handlers. Stop tears all of this down, and a rebind must run OnStart again.
 */
using HttpCommon.FileDownload;
using Velrifen.Adaptor.Common;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Infrastructure.Events;
using Velrifen.TeacherSimple.Infrastructure.Models;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.Launcher.Dao;
using Velrifen.TeacherSimple.Launcher.Helper;
using Velrifen.TeacherSimple.Launcher.Models;
using Velrifen.TeacherSimple.Launcher.MyUtility;
using Velrifen.TeacherSimple.Launcher.ViewModel;
using Velrifen.TeacherSimple.Launcher.Views;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using Nelibur.ObjectMapper;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Windows;
using UIUtility;
using Utility;
using Utility.EncryptSupport;
using Utility.Serialize;
using Utility.ThreadSupport;
using System.Collections.Generic;
using AudioUtility;
using Microsoft.Practices.Prism.Events;
using System.Windows.Controls;
using System;

namespace Velrifen.TeacherSimple.Launcher
{
    /// <summary>
    /// 启动器模块
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ILauncherModule))] 
    [Export]
    [ModuleExExport(typeof(ILauncherModule), typeof(LauncherModule))]
    public class LauncherModule : NotificationObject, ILauncherModule, IModule
    {
        /// <summary>
        /// Shows tray popups for new notices; Notify calls it only while minimised to the tray, and
        /// UnTray and Stop close it.
        /// </summary>
        private ClassNotifyManager classNotifyManager;
        /// <summary>
        /// Notices waiting for sender details, keyed by sender ImID (FromID). GetNoticePortrait
        /// fills it and Downloader_DownloadEvent drains an entry once that sender's portrait file
        /// is ready.
        /// </summary>
        private Dictionary<string, List<NoticeData>> noticeDic;
        private UrlHelper urlHelper;
        private ClassBindingManager classBindingManager;
        private IEventAggregator eventAggregator;
        /// <summary>
        /// 教师通知
        /// </summary>
        private NoticeManager noticeManager;
        private NewMainView mainView;
        /// <summary>
        /// Polls the class user list. The interval of 1 means "refresh almost at once";
        /// Timer_Elapsed uses it to tell the first tick from later ones.
        /// </summary>
        private Timer timer;
        private IntelligentDeviceAdaptor intelligentDeviceAdaptor;
        private ClassBrandAdaptor classBrandAdaptor;
        private UserAdaptor userAdaptor;
        private FileDownloader downloader;
        /// <summary>
        /// Users waiting on a portrait download, keyed by the local save path. Users whose portrait
        /// URL is the same share one path and one list, so one finished download serves them all.
        /// </summary>
        private Dictionary<string, List<UserInfo>> userDic;
        private VideoPaser videoPaser;
        /// <summary>
        /// Timer_Elapsed restarts the timer only while this is true, so clearing it ends the
        /// polling loop after the current tick.
        /// </summary>
        private bool classBound;
        private int redDot;
        /// <summary>
        /// Queue of sender ImIDs to look up on the server; each item is handled by
        /// TempIMPools_ProcessDataEvent.
        /// </summary>
        private MessagePool<string> tempIMPools;
        private bool isTray = false;
        /// <summary>
        /// The open unbind dialog, or null. UnBound uses it so only one dialog exists, and the
        /// unbind event closes it.
        /// </summary>
        private Window unboundWindow;

        /// <summary>
        /// 构造函数
        /// </summary>
        [ImportingConstructor]
        public LauncherModule(IEventAggregator iEventAggregator)
        {
            // Only used to publish VideoPushEvent when a video push notice arrives.
            eventAggregator = iEventAggregator;

            urlHelper = new UrlHelper();
            noticeDic = new Dictionary<string, List<NoticeData>>();
            userDic = new Dictionary<string, List<UserInfo>>();
            // Notices are stored under the application's Data folder, or under Data\test when the
            // network option is in test mode, so the two modes keep separate notice stores.
            string apkPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data");
            var option = OptionMgr.Instance.GetSettings<NetOption>();
            if (option.IsTest())
            {
                 apkPath = Path.Combine(apkPath, "test");
            }
            NoticeDao = new NoticeDao(apkPath); 
            classNotifyManager = new ClassNotifyManager();
            classBindingManager = new ClassBindingManager();  
            // All three adaptors use the same AdaptHttpUrl base address; Stop calls Stop on each
            // of them.
            classBrandAdaptor = new ClassBrandAdaptor(option.AdaptHttpUrl);
            intelligentDeviceAdaptor = new IntelligentDeviceAdaptor(option.AdaptHttpUrl);
            userAdaptor = new UserAdaptor(option.AdaptHttpUrl);

            // The timer is set up here but not started; the first-class-info handler starts it,
            // and OnStart resets the interval to 1 first.
            timer = new Timer();
            timer.Interval = 1;
            timer.Elapsed += Timer_Elapsed;
         
            // Portrait downloads report back through Downloader_DownloadEvent, which matches the
            // save path against userDic.
            downloader = new FileDownloader(5, true);
            downloader.DownloadEvent += Downloader_DownloadEvent;

            // Sender lookups queued by GetNoticePortrait arrive at TempIMPools_ProcessDataEvent
            // one ImID at a time.
            tempIMPools = new MessagePool<string>();
            tempIMPools.ProcessDataEvent += TempIMPools_ProcessDataEvent;

            // Preview frames for video notices come back through VideoPaser_OnVideoPaseredEvent,
            // together with the detected rotation.
            videoPaser = new VideoPaser();
            videoPaser.OnVideoPaseredEvent += VideoPaser_OnVideoPaseredEvent;
        }

        /// <summary>
        /// 获取设备名称
        /// </summary>
        public string GetDeviceName()
        {
            // Returns null when no class is bound. Any exception, for example before Show has
            // created noticeManager, is swallowed and also gives null.
            string deviceName = null;
            try
            {
                if (ClassBound)
                {
                    deviceName = noticeManager.ClassBinding.DeviceName;
                }
            }
            catch
            {
            }
            return deviceName;
        }

        public NoticeDao NoticeDao { get; private set; }

        /// <summary>
        /// 视频解析
        /// </summary>
        private void VideoPaser_OnVideoPaseredEvent(string fileName, System.Drawing.Bitmap bitmap, int rotation)
        {
            // The parser reports from its own callback, so the file work and the changes to the
            // view model's Notices run on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    string jpgFileName = VideoPaser.GetFrameSavePath(fileName);//获得视频的预览图
                    if (!System.IO.File.Exists(jpgFileName))//如果预览图不存在
                    {
                        string folder = System.IO.Path.GetDirectoryName(jpgFileName);
                        if (!System.IO.Directory.Exists(folder)) System.IO.Directory.CreateDirectory(folder);//如果该目录不存在，则创建

                        // Checked again after the folder is created, so a frame saved in the
                        // meantime is not written a second time.
                        if (!System.IO.File.Exists(jpgFileName))
                        {
                            bitmap.Save(jpgFileName, System.Drawing.Imaging.ImageFormat.Jpeg);//保存预览图
                        }
                        bitmap.Dispose();
                    }
                    //在界面上查询列表中的视频
                    List<NoticeData> list = this.mainView.ViewModel.Notices.Where(x => x.Notice.MsgType == 2 && x.Notice.Msg == fileName).ToList();
                    // Every listed notice for this video (MsgType 2 with the same Msg) gets the
                    // detected rotation and is saved. A later load then has a non-negative
                    // Rotation and an existing frame, so JudgeNoticeDocument does not queue the
                    // video again.
                    foreach (NoticeData data in list)
                    {
                        data.Notice.Rotation = rotation;
                        data.Notice.Msg = data.Notice.Msg;
                        NoticeDao.Edit(data.Notice);
                    }
                }));
        }

        /// <summary>
        /// 临时消息池处理
        /// </summary>
        void TempIMPools_ProcessDataEvent(string imID)
        {
            // Any failure in the lookup, the mapping or the dispatch setup is swallowed, so the
            // sender simply stays without details.
            try
            {
                UserModel model = null;
                //http请求服务器查询imID对应用户信息model
                model = userAdaptor.GetUserInfoByImId(imID);
                UserInfo user = TinyMapper.Map<UserInfo>(model);
                // The mapped model is given the ImID that was queued, so the cache key and the
                // noticeDic key always match the notice's FromID.
                user.ImID = imID;
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        // The cache is filled only if no entry exists, so an entry already added
                        // by the user-list refresh wins over this lookup.
                        if (!UserCacheMgr.Instance.Users.ContainsKey(user.ImID))
                        {
                            UserCacheMgr.Instance.Users.Add(user.ImID, user);
                        }
                        if (!string.IsNullOrEmpty(user.Portrait))
                        {
                            // The portrait is saved as Data\NoticePortrait\ plus the MD5 of its
                            // URL plus the URL's extension. A URL ending in ".png" therefore
                            // always maps to the same "<md5>.png" path, and that path is the
                            // userDic key.
                            string extend = Path.GetExtension(user.Portrait);
                            string MD5FileName = MD5Encrypt.Encrypt(user.Portrait);
                            string localUserPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data", "NoticePortrait", MD5FileName + extend);
                            List<UserInfo> users = null;
                            if (userDic.ContainsKey(localUserPath))
                            {
                                users = userDic[localUserPath];
                            }
                            else
                            {
                                users = new List<UserInfo>();
                                userDic.Add(localUserPath, users);
                            }
                            users.Add(user);
                            // Queued on every lookup; the shared userDic list makes sure every
                            // waiting user is handled when this path completes.
                            downloader.Download(localUserPath, user.Portrait, 1);
                        }
                    }));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 文件下载委托
        /// </summary>
        private void Downloader_DownloadEvent(string savePath, string url, DownLoadStatuses status, long downloadCount, long totalCount)
        {
            //当下载状态为下载完成和没有找到源文件
            if (status == DownLoadStatuses.IsDownCompleted || status == DownLoadStatuses.IsDownError)
            {
                // IsDownError is treated like IsDownCompleted, so waiting users and notices are released
                // even when no file was fetched.
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        // A path that Stop has already cleared from userDic is ignored here, so a
                        // late callback after unbinding changes nothing.
                        if (userDic.ContainsKey(savePath))
                        {
                            List<UserInfo> users = userDic[savePath];
                            foreach (var user in users)
                            {
                                user.ImID = user.ImID;
                                user.Portrait = user.Portrait;
                                // Each waiting user clears its sender's entry in noticeDic; the
                                // notices in that entry were queued by GetNoticePortrait.
                                if (noticeDic.ContainsKey(user.ImID))
                                {
                                    foreach (var notice in noticeDic[user.ImID])
                                    {
                                        notice.Notice.FromID = notice.Notice.FromID;
                                    }
                                    noticeDic.Remove(user.ImID);
                                }
                            }
                            // Removing the path lets a later refresh or lookup start a new waiting
                            // list and a new download for the same file.
                            userDic.Remove(savePath);
                        }
                    }));
            }
        }

        /// <summary>
        /// Runs on a timer callback rather than the UI thread, so all changes to the view and to
        /// userDic are sent through the Dispatcher.
        /// </summary>
        void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped first so the slow server call cannot overlap a second tick. The interval
            // steps from 1 ms to 300000 ms (5 minutes) and then stays at 1200000 ms (20 minutes).
            // Setting it back to 1 elsewhere makes the next tick almost immediate and starts the
            // 5-then-20-minute sequence again.
            timer.Stop();
            if (timer.Interval == 1)
            {
                timer.Interval = 300000;
            }
            else
            {
                timer.Interval = 1200000;
            }
            try
            {
                // Fetches the user list for the bound device's DeviceID. Any failure, including a
                // missing binding, is swallowed and leaves the current list on screen.
                List<UserModel> userModels = intelligentDeviceAdaptor.GetUserInfoByImId(noticeManager.ClassBinding.DeviceID);
                List<UserInfo> users = TinyMapper.Map<List<UserInfo>>(userModels);
                
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        // The displayed list is cleared before the check below, so an empty server
                        // result leaves it empty.
                        mainView.ViewModel.Users.Clear();
                        if (users != null && users.Count > 0)
                        {
                            foreach (UserInfo user in users)
                            {
                                UserInfo newUser = user;
                                // A cached user object is reused instead of the new copy, so
                                // portrait updates reach the instance that notices and the view
                                // already hold.
                                if (UserCacheMgr.Instance.Users.ContainsKey(user.ImID))
                                {
                                    newUser = UserCacheMgr.Instance.Users[user.ImID];
                                }
                                else
                                {
                                    UserCacheMgr.Instance.Users.Add(user.ImID, user);
                                }
                                mainView.ViewModel.Users.Add(newUser);
                                if (!string.IsNullOrEmpty(newUser.Portrait))
                                {
                                    string extend = Path.GetExtension(newUser.Portrait);
                                    string MD5FileName = MD5Encrypt.Encrypt(newUser.Portrait);
                                    string localUserPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data", "NoticePortrait", MD5FileName + extend);
                                    List<UserInfo> myUsers = null;
                                    if (userDic.ContainsKey(localUserPath))
                                    {
                                        myUsers = userDic[localUserPath];
                                    }
                                    else
                                    {
                                        myUsers = new List<UserInfo>();
                                        userDic.Add(localUserPath, myUsers);
                                    }
                                    myUsers.Add(newUser);
                                    // Uses the same MD5-of-URL path scheme as the sender lookup,
                                    // so both paths share one download and one waiting list for
                                    // the same portrait.
                                    downloader.Download(localUserPath, newUser.Portrait, 1);
                                }
                            }
                            UserCacheMgr.Instance.OnRaisePropertyChanged("Users");
                        }
                    }));
            }
            catch (Exception)
            {
            }
            // Stop or an unbind clears classBound, and then the timer is not restarted after this
            // tick.
            if (classBound)
            {
                timer.Start();
            }
        }

        /// <summary>
        /// 班级绑定
        /// </summary>
        public bool ClassBound
        {
            get { return classBound; }
            // Protected set; OnStart, Stop, Show and the unbind handler are what change it, and
            // they raise the change for bindings.
            protected set
            {
                classBound = value;
                RaisePropertyChanged(() => ClassBound);
            }
        }

        /// <summary>
        /// 小红点
        /// </summary>
        public int RedDot
        {
            get { return redDot; }
            // OnStart and Stop reset it to 0. New stored notices add 1 while lesson preparation or
            // homework is started.
            set
            {
                redDot = value;
                RaisePropertyChanged(() => RedDot);
            }
        }

        public bool IsTray
        {
            get { return isTray; }
            protected set
            {
                isTray = value;
                RaisePropertyChanged(() => IsTray);
            }
        }

        /// <summary>
        /// 收起到系统托盘中
        /// </summary>
        public void Tray()
        {
            // IsTray is set before the window hides, so notices that arrive from now on open tray
            // popups through Notify.
            IsTray = true;
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
            Application.Current.MainWindow.ShowInTaskbar = false;
            Application.Current.MainWindow.Hide();
        }

        /// <summary>
        /// 从系统托盘中展开
        /// </summary>
        public void UnTray()
        {
            IsTray = false;
            Application.Current.MainWindow.ShowInTaskbar = true;         
            Application.Current.MainWindow.Show();
            Application.Current.MainWindow.Activate();//将当前窗口激活               
            if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
            {
                Application.Current.MainWindow.WindowState = WindowState.Normal;//如果当前窗口是最小化状态，则恢复为正常状态
            }
            // Back in the window, any open notice popups and the floating module are closed.
            classNotifyManager.Close();
            var floatingModule = ServiceLocator.Current.GetAllInstances<IFloatingModule>().FirstOrDefault();
            if (floatingModule != null)
            {
                floatingModule.Close();
            }
        }

        /// <summary>
        /// 教室通知
        /// </summary>
        public void ClassNotify(NoticeTypes noticeType)
        {
            if (isTray)
            {
                if (noticeType != NoticeTypes.DeclareSchoolTerm)
                {
                    Notification.Notify("班级有新消息", string.Empty, HorizontalAlignment.Right, VerticalAlignment.Bottom, NotifyIcon.Information, true, 2000);
                }
            }
        }

        /// <summary>
        /// 消息通知
        /// </summary>
        /// <param name="data"></param>
        /// <param name="collection"></param>
        private void Notify(NoticeData data, System.Collections.ObjectModel.ObservableCollection<NoticeData> collection)
        {
            // New notices show a popup only while the window is in the tray; otherwise the list in
            // the main view is enough.
            if (isTray)
            {
                classNotifyManager.Notify(data, collection);
            }
        }

        /// <summary>
        /// 初始
        /// </summary>
        public void Initialize()
        {
            // Prism calls this when the module is loaded.
            MapHelper.CreateBing();
        }

        /// <summary>
        /// Saves the new binding before OnStart, so the next Show finds it and starts without
        /// asking the server. It depends on Show having created noticeManager.
        /// </summary>
        public void OnBound(int classID, string className, string brandDeviceID)
        {
            ClassBindingModel model = new ClassBindingModel();
            model.ClassID = classID;
            model.ClassName = className;
            model.BrandDeviceID = brandDeviceID;
            classBindingManager.Binding(model);
            OnStart(model);
        }

        /// <summary>
        /// 启动教室通知
        /// </summary>
        /// <param name="reset">是否强制重置视频播放器</param>
        void OnStart(ClassBindingModel classBindingModel, bool reset = false)
        {
            // Loads the video player and voice assistant modules before resolving
            // IVideoPlayerModule below. Repeated starts after a rebind reach this again.
            IModuleManager moduleManager = ServiceLocator.Current.GetInstance<IModuleManager>();
            moduleManager.LoadModule(typeof(IVideoPlayerModule).FullName);	   //加载视频播放模块
            moduleManager.LoadModule(typeof(IVoiceAssistantModule).FullName);  //加载语音助手模块

            // Set before anything else starts, so the timer loop keeps running once the
            // first-class-info handler starts it.
            ClassBound = true;
            // Resets the timer so the first user-list refresh after a (re)start happens almost at
            // once.
            timer.Interval = 1;
            var videoPlayerModule = ServiceLocator.Current.GetInstance<IVideoPlayerModule>();
            // reset is true only on the change-binding path, which has just called Stop.
            videoPlayerModule.Init(classBindingModel.ClassID, classBindingModel.BrandDeviceID, reset);//设置播放列表，播放第一个视频
            RedDot = 0;
            videoPaser.Start();//启动视频预览图片生成线程
            noticeManager.Start(classBindingModel);//启动通知线程
            downloader.Start();//启动通知中图片和视频下载线程
            tempIMPools.Start();//临时消息池生启动，生成notice中发言人完整信息
            if (OptionMgr.Instance.GetSettings<VoiceAssistantOption>().AutoStart)
            {
                //启动默认语音助手
                string msg = null;
                ServiceLocator.Current.GetInstance<IVoiceAssistantModule>().StartDefault(out msg);
            }
        }

        /// <summary>
        /// 班级解绑委托
        /// </summary>
        private void HeadTeacherNotice_OnClassUnBindingEvent(object sender, EventArgs e)
        {
            // Cleared first so the polling timer stops after its current tick.
            ClassBound = false;
            ClassBindingModel model = classBindingManager.Get();
            // Saved with ClassID 0, so the next Show does not take the saved-binding path and asks
            // the server instead.
            model.ClassID = 0;
            classBindingManager.Binding(model);
            mainView.ViewModel.Notices.Clear();
            // The unbind dialog may still be open when the server confirms the unbind.
            if (unboundWindow != null) unboundWindow.Close();
        }

        /// <summary>
        /// 绑定设备后预先添加默认通知
        /// </summary>
        void AddDefaultNotice(int classID, int deviceID)
        {
            //当通知数据库中不存在该班级的通知时才添加
            if (NoticeDao.GetFirst(deviceID).Count == 0)
            {
                // The welcome notice is added only for a device whose store is empty, so a rebind
                // to the same device does not add it twice.
                NoticeInfo noticeInfo = new NoticeInfo();
                long utc = TimeHelper.DateTimeToUTC(DateTime.Now);
                noticeInfo.ClassID = classID;
                noticeInfo.LocalTime = utc;
                noticeInfo.Msg = "各位老师同学大家好，班级有新消息啦！教师使用乐教助手APP扫描右侧二维码，快速添加好友就可以通过手机方便及时地发送各种通知给同学们啦！快来试试吧。";
                // The MsgID is the negated class ID, e.g. class 42 gives "-42". FromID is empty,
                // so GetNoticePortrait never queues a lookup for it.
                noticeInfo.MsgID = (-classID).ToString();
                noticeInfo.Ext = string.Empty;
                noticeInfo.FromID = string.Empty;
                noticeInfo.DeviceID = deviceID;
                noticeInfo.ToID = string.Empty;
                noticeInfo.TimeSpan = utc;
                noticeInfo.MsgType = (int)NoticeMessageTypes.Default;
                noticeInfo.Category = (int)NoticeTypes.ClassWords;
                NoticeDao.Add(noticeInfo);
            }
        }

        /// <summary>
        /// 接收到通知委托
        /// </summary>
        void HeadTeacherNotice_OnRecieveEvent(object sender, EventArgs e)
        {
            // The NoticeManager passes the received NoticeInfo as sender.
            NoticeInfo noticeInfo = sender as NoticeInfo;
            // A revoke carries "revoke_msg" and the target MsgID in Ext. It deletes the stored
            // copy, and the list item is removed only if a row was deleted. The revoke itself is
            // never stored or shown.
            if (noticeInfo.MsgType == (int)NoticeMessageTypes.OperationRevoke)//如果是撤销消息
            {
                if (noticeInfo.Msg == "revoke_msg")
                {
                    if (!string.IsNullOrEmpty(noticeInfo.Ext))
                    {
                        string msgID = noticeInfo.Ext.Trim();
                        if (NoticeDao.DeleteByMsgID(msgID) > 0)//如果查询到库中存在该条消息，则删除成功
                        {
                            Application.Current.Dispatcher.BeginInvoke(
                               new Action(() =>
                               {
                                   NoticeData data = mainView.ViewModel.Notices.FirstOrDefault(x => x.Notice.MsgID == msgID);
                                   if (data != null)
                                   {
                                       mainView.ViewModel.Notices.Remove(data);
                                       mainView.ViewModel.OnRaisePropertyChanged("Notices");
                                   }
                               }));
                        }
                    }
                }
                return;
            }
            else
            {
                // Video pushes, homework, interactive PPT and student transfer are handled here
                // and never stored. ClassWords and any category not listed fall through to storage
                // and display.
                switch (noticeInfo.Category)
                {
                    case (int)NoticeTypes.Video://如果是视频推送
                        {
                            NoticeModel model = new NoticeModel();
                            model.BrandDeviceID = noticeManager.ClassBinding.BrandDeviceID;
                            model.ClassID = noticeInfo.ClassID;
                            model.LocalTime = noticeInfo.LocalTime;
                            model.Msg = noticeInfo.Msg;
                            model.MsgID = noticeInfo.MsgID;
                            // The push event carries the notice Category in its MsgType field.
                            model.MsgType = noticeInfo.Category;
                            model.TimeSpan = noticeInfo.TimeSpan;
                            eventAggregator.GetEvent<VideoPushEvent>().Publish(model);
                        }
                        return;
                    // Homework and interactive PPT notices only trigger a user-list refresh:
                    // setting the interval to 1 makes the next tick nearly immediate.
                    case (int)NoticeTypes.GivenHomeWork://立即重新获取用户列表
                    case (int)NoticeTypes.InteractivePPT: 
                        timer.Interval = 1;
                        return;
                    case (int)NoticeTypes.ClassWords://如果是班级发言
                        break;
                    case (int)NoticeTypes.StudentTransfer:
                        return;
                }

                if (NoticeDao.Add(noticeInfo) > 0)
                {
                    //添加函数为异步添加，故必须回到UI线程中添加通知数据
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            // Settings are read on each notice, so turning the sound off takes
                            // effect without a restart.
                            CommonOption option = OptionMgr.Instance.GetSettings<CommonOption>();//获得数据库中通知开关状态
                            PromptAudioModel audioModel = new PromptAudioModel();
                            audioModel.FileFullName = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "prompt.mp3");
                            if (option.PromptVolumeEnable)
                            {
                                PromptAudioPlayer.Instance.Load(audioModel);
                                PromptAudioPlayer.Instance.Play(1);//提示声音开关开启时才播放
                            }
                            //创建一个子对象
                            NoticeData data = new NoticeData();
                            data.Notice = noticeInfo;//noticeInfo是通知数据库一行数据信息对象
                            data.FileFullName = noticeInfo.Msg;
                            // Builds the rich text and queues a video preview if needed before the
                            // item is added to the list.
                            JudgeNoticeDocument(data);
                            this.mainView.ViewModel.Notices.Insert(0, data);//获取缓存中数据列表，将通知内容插入第一行
                            // Called after the insert, so a sender already in the cache needs
                            // nothing more, and an unknown sender is queued for lookup.
                            GetNoticePortrait(data);
                            mainView.ViewModel.OnRaisePropertyChanged("Notices");//通知ViewModel层该有属性发生了改变
                            if (this.mainView.NoticeListBox.ScrollViewer != null) this.mainView.NoticeListBox.ScrollViewer.ScrollToTop();//将ListBox滚动到顶端
                            // Else-if: a notice adds at most 1 to RedDot even if both lesson
                            // preparation and homework are started.
                            if (this.mainView.ViewModel.LessonPreparation != null && this.mainView.ViewModel.LessonPreparation.IsStarted)
                            {
                                RedDot++;
                            }
                            else if (this.mainView.ViewModel.Homework != null && this.mainView.ViewModel.Homework.IsStarted)//如果作业本在开启状态，则更新小红点数值
                            {
                                RedDot++;
                            }
                            Notify(data, mainView.ViewModel.Notices);
                        }));
                }
            }
        }

        #region 获取通知中图片

        /// <summary>
        /// 根据通知发言人id找到对应的教师图片
        /// </summary>
        void GetNoticePortrait(NoticeData noticeData)
        {
            // Cached senders are skipped. For others the notice waits in noticeDic under its
            // FromID. An empty FromID still gets a waiting list, but no server lookup is queued
            // for it.
            if (!UserCacheMgr.Instance.Users.ContainsKey(noticeData.Notice.FromID))
            {
                List<NoticeData> noticeDatas = null;
                if (noticeDic.ContainsKey(noticeData.Notice.FromID))
                {
                    noticeDatas = noticeDic[noticeData.Notice.FromID];
                }
                else
                {
                    noticeDatas = new List<NoticeData>();
                    noticeDic.Add(noticeData.Notice.FromID, noticeDatas);
                }
                noticeDatas.Add(noticeData);
                if (!string.IsNullOrEmpty(noticeData.Notice.FromID))
                {
                    tempIMPools.Add(noticeData.Notice.FromID);
                }
            }
        }
        #endregion

        /// <summary>
        /// 显示界面
        /// </summary>
        /// <param name="grid">布局</param>
        public void Show(Grid grid)
        {
            // Runs its setup only on the first call; later calls do nothing, so the view, the
            // NoticeManager and the event subscriptions are created once.
            if (mainView == null)
            {
                mainView = ServiceLocator.Current.GetInstance<NewMainView>();
                mainView.NoticeListBox.FeedbackEvent += NoticeListBox_FeedbackEvent;
                //主界面
                grid.Children.Add(mainView);
                noticeManager = new NoticeManager();
                // The NoticeManager is created here, so OnStart, UnBound and the notice handlers
                // all need Show to have run first.
                mainView.ViewModel.Init(noticeManager);
                noticeManager.OnRecieveEvent += HeadTeacherNotice_OnRecieveEvent;
                noticeManager.OnClassUnBindingEvent += HeadTeacherNotice_OnClassUnBindingEvent;
                noticeManager.OnClassChangeBindingEvent += HeadTeacherNotice_OnClassChangeBindingEvent;
                noticeManager.OnGetClassInfoBindingEvent += HeadTeacherNotice_OnGetClassInfoBindingEvent;
                ClassBindingModel model = classBindingManager.Get();
                string brandDeviceID = ServiceLocator.Current.GetInstance<IRegisterModule>().GetRegisterCode();
                // The saved binding is used only if it has a class and was made for this device's
                // register code. Otherwise the server is asked, and the result goes to
                // GetClassInfoEnd.
                if (model.ClassID != 0 && model.BrandDeviceID == brandDeviceID)
                {
                    OnStart(model);
                }
                else
                {
                    //未获取班级信息
                    ClassBound = false;
                    //不读取本机，直接从服务器中读取绑定班级信息
                    BackgroundThread.Run(brandDeviceID, mainView.ClassBindingGrid, GetClassInfoBegin, GetClassInfoEnd);
                }
            }
        }

        /// <summary>
        /// 通知界面滚动委托
        /// </summary>
        private void NoticeListBox_FeedbackEvent(bool isTop)
        {
            // Paging only happens when the list is scrolled away from the top; reaching the top
            // loads nothing.
            if (!isTop)
            {
                List<NoticeInfo> noticeInfos = null;
                if (mainView.ViewModel.Notices.Count > 0)
                {
                    // Loads the page after the ID of the last item shown and appends it. An empty
                    // list loads the first page instead.
                    noticeInfos = NoticeDao.GetNext(mainView.ViewModel.TeacherNotice.ClassBinding.DeviceID, mainView.ViewModel.Notices[mainView.ViewModel.Notices.Count - 1].Notice.ID);
                }
                else
                {
                    noticeInfos = NoticeDao.GetFirst(mainView.ViewModel.TeacherNotice.ClassBinding.DeviceID);
                }
                if (noticeInfos != null && noticeInfos.Count > 0)
                {
                    foreach (NoticeInfo noticeInfo in noticeInfos)
                    {
                        NoticeData data = new NoticeData();
                        data.Notice = noticeInfo;
                        data.FileFullName = noticeInfo.Msg;
                        JudgeNoticeDocument(data);
                        this.mainView.ViewModel.Notices.Add(data);
                        GetNoticePortrait(data);
                    }
                    mainView.ViewModel.OnRaisePropertyChanged("Notices");
                }
            }
        }

        /// <summary>
        /// 第一次获取班级信息
        /// </summary>
        void HeadTeacherNotice_OnGetClassInfoBindingEvent(object sender, EventArgs e)
        {
            // Runs when class info first arrives. The welcome notice is added before the first
            // page is read, so a new device shows it at once.
            AddDefaultNotice(noticeManager.ClassBinding.ClassID, noticeManager.ClassBinding.DeviceID);

            //获取教室通知方法
            foreach (NoticeInfo noticeInfo in NoticeDao.GetFirst(noticeManager.ClassBinding.DeviceID))
            {
                NoticeData noticeData = new NoticeData();
                noticeData.Notice = noticeInfo;
                noticeData.FileFullName = noticeInfo.Msg;
                JudgeNoticeDocument(noticeData);
                this.mainView.ViewModel.Notices.Add(noticeData);
                GetNoticePortrait(noticeData);
            }
            
            mainView.InitQrCode();
            // The interval was set to 1 by OnStart, so the first user-list refresh runs almost at
            // once.
            timer.Start();
        }

        /// <summary>
        /// 班级更换绑定委托
        /// </summary>
        private void HeadTeacherNotice_OnClassChangeBindingEvent(object sender, EventArgs e)
        {
            // The NoticeManager passes the new binding as sender. It is saved before Stop so the
            // new binding is kept even if restarting fails.
            ClassBindingModel model = sender as ClassBindingModel;
            classBindingManager.Binding(model);
            // A full Stop first clears caches, pending lookups, the list and the video player, so
            // nothing from the old class remains. OnStart then starts again with reset.
            Stop();
            OnStart(model, true);
        }

        /// <summary>
        /// 开始某台设备绑定的班级信息
        /// </summary>
        private object GetClassInfoBegin(object obj)
        {
            // Returns a (device code, model) tuple that GetClassInfoEnd unpacks. A model of null
            // means "not bound".
            string devicecode = obj as string;
            ClassImUserModel model = null;
            try
            {
                //http 请求服务器
                model = classBrandAdaptor.GetClassInfoByBrandDevice(devicecode);
                if (model != null)
                {
                    int id;
                    if (int.TryParse(model.classId, out id))//如果班级编号为0，则解绑原班级
                    {
                        // A server classId of 0 means the device has no class. It is turned into a
                        // null model, the same as when no data comes back.
                        if (id == 0) throw new MsgException("class id isn't int");
                    }
                }
                else
                {
                    throw new MsgException("cann't get class infomation");
                }
            }
            catch (MsgException)//业务中产生的异常
            {
                model = null;
            }
            catch (Exception ex)//其他异常
            {
                // Other failures are rethrown as MsgException; they are not caught by the handler
                // above.
                throw new MsgException(ex.Message);
            }
            return new Tuple<string, ClassImUserModel>(devicecode, model);
        }

        /// <summary>
        /// 结束本机器绑定所有班级信息
        /// </summary>
        private void GetClassInfoEnd(object obj)
        {
            Tuple<string, ClassImUserModel> tuple = obj as Tuple<string, ClassImUserModel>;
            string devicecode = tuple.Item1;
            ClassImUserModel model = tuple.Item2;
            // A null model, i.e. no class or class ID 0, leads to Stop, which keeps the device
            // unbound.
            if (model != null)
            {
                ClassBindingModel classBindingModel = new ClassBindingModel();
                classBindingModel.ClassID = int.Parse(model.classId);
                classBindingModel.ClassName = model.name;
                classBindingModel.BrandDeviceID = devicecode;
                classBindingModel.UserName = model.userName;
                classBindingModel.Password = model.password;
                // num is reused. TryParse sets it to 0 on failure, so a columnNum of "6" gives 6
                // and a rowNum of "" gives 0.
                int num = 0;
                int.TryParse(model.columnNum, out num);
                classBindingModel.ColumnNum = num;
                int.TryParse(model.rowNum, out num);
                classBindingModel.RowNum = num;
                classBindingManager.Binding(classBindingModel);
                OnStart(classBindingModel);
            }
            else
            {
                Stop();
            }
        }

        /// <summary>
        /// 停止教师通知
        /// </summary>
        public void Stop()
        {
            // Cleared first so a timer tick still running does not restart polling.
            ClassBound = false;
            RedDot = 0;

            classBrandAdaptor.Stop();
            intelligentDeviceAdaptor.Stop();
            userAdaptor.Stop();
            // Pending lookups end before the caches are cleared, and the waiting maps are emptied
            // so later download callbacks find nothing.
            tempIMPools.Stop(10000);
            downloader.Stop();
            noticeDic.Clear();
            userDic.Clear();
            timer.Stop();
            MyClassAudioPlayer.Instance.Stop();//解绑后如果还有声音，则停止播放
            PromptAudioPlayer.Instance.Stop();
            if (mainView != null)
            {
                mainView.UnPresentAll();
                mainView.ViewModel.Notices.Clear();
                mainView.ViewModel.Users.Clear();
                // The user cache is cleared only if the view was ever built.
                UserCacheMgr.Instance.Users.Clear();
            }
            videoPaser.Stop();
            if (noticeManager != null)
            {
                noticeManager.Stop();
            }
            // GetAllInstances with FirstOrDefault skips the release when no video player module is
            // available.
            var videoPlayerModule = ServiceLocator.Current.GetAllInstances<IVideoPlayerModule>().FirstOrDefault();
            if (videoPlayerModule != null)
            {
                videoPlayerModule.Release();
            }
            classNotifyManager.Close();
        }

        public void UnBound()
        {
            // Only one unbind dialog at a time; a second call brings the open one to the front.
            if (unboundWindow == null)
            {
                UnBindingView view = ServiceLocator.Current.GetInstance<UnBindingView>();
                // Needs noticeManager and its binding, so this works only after Show.
                view.Init(classBindingManager, noticeManager.ClassBinding.BrandDeviceID, noticeManager.ClassBinding.ClassID);
                unboundWindow = WindowFactory.CreateDialogCanMinimize(view, "解绑班级");
                unboundWindow.Owner = Application.Current.MainWindow;
                unboundWindow.ResizeMode = ResizeMode.NoResize;
                unboundWindow.Closing += UnboundWindow_Closing;
                unboundWindow.ShowDialog();
            }
            else
            {
                unboundWindow.Activate();
            }
        }

        void UnboundWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Dropping the reference lets the next UnBound build a new dialog. The unbind event
            // also closes it through this handler.
            unboundWindow.Content = null;
            unboundWindow = null;
        }

        /// <summary>
        /// 处理通知中的文档
        /// </summary>
        private void JudgeNoticeDocument(NoticeData data)
        {
            // The rich text is built once per NoticeData, so a repeated call does not rebuild it.
            if (data.Document == null)
            {
                data.Document = urlHelper.GetRichTextBox(data.Notice.Msg);
            }
            if (data.Notice.MsgType == 2)
            {
                // A video (MsgType 2) is queued for a preview if its frame file is missing or its
                // Rotation is negative. Rotation is reset to 0 until the parser reports the real
                // value.
                if (!System.IO.File.Exists(VideoPaser.GetFrameSavePath(data.Notice.Msg)) || data.Notice.Rotation < 0)
                {
                    data.Notice.Rotation = 0;
                    videoPaser.Add(data.Notice.Msg);
                }
            }
        }

        /// <summary>
        /// 检测升级
        /// </summary>
        /// <param name="manual">是否手动点击检测</param>
        public void VersionCheckBegin(bool manual = false)
        {
            // The update view is started every time; it is only shown when the user asked for the
            // check.
            VersionUpdateView view = ServiceLocator.Current.GetInstance<VersionUpdateView>();
            view.Start();
            if (manual) view.Show();
        }

        /// <summary>
        /// 结束检测升级
        /// </summary>
        public void VersionCheckEnd()
        {
            VersionUpdateView view = ServiceLocator.Current.GetInstance<VersionUpdateView>();
            view.Close();
        }

        public void ShowLayer(FrameworkElement fe)
        {
            // Does nothing until Show has created the main view.
            if (mainView != null)
            {
                mainView.CenterPopup.Child = fe;
                mainView.CenterPopup.IsOpen = true;
            }
        }
    }
}
