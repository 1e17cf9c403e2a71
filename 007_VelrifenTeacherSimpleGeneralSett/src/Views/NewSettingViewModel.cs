/*
 * View model behind the settings dialog: it loads the option objects from OptionMgr, reports
 * whether run-at-logon is enabled through a scheduled task, and lists local IP addresses to choose
 * from. MEF calls OnImportsSatisfied after composition, which loads the options, picks the task
 * name and records the startup baseline. SetStartup later creates or deletes the logon task, but
 * only when the requested value differs from that baseline. The non-shared policy gives each
 * dialog a fresh instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.IO;
using ComUtility;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Microsoft.Practices.Prism.ViewModel;
using Utility.SystemSupport;
using Utility.Transfer;

namespace Velrifen.TeacherSimple.GeneralSetting.Views
{
    [Export(typeof (NewSettingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NewSettingViewModel : NotificationObject,IPartImportsSatisfiedNotification
    {
        #region 成员变量

        /// <summary>
        /// Startup state read at load time; SetStartup compares against this value, not against
        /// IsStartUp.
        /// </summary>
        private bool oldIsStartUp = false;
        private bool advanced = false;
        private bool isStartUp = false;
        
        /// <summary>
        /// Combined with the application base directory to form the program path that the logon
        /// task launches.
        /// </summary>
        private const string ExecutableName = "TeacherClientSimple.exe";


        private CommonOption commonOption;
        private EbookOption bookOption;
        private DoubleClassroomOption doubleClassroomOption;
        private NetOption netOption;
        private VideoOption videoOption;
        private ObservableCollection<NetworkCardModel> ipCollection;


        TaskSchedulerHepler taskSchedulerHepler = new TaskSchedulerHepler();
        /// <summary>
        /// OnImportsSatisfied extends this name, so GetStartup and SetStartup give the right result
        /// only after composition.
        /// </summary>
        string taskScheduleName = "Velrifen Teach Class Boot";


        #endregion

        /// <summary>
        /// Created here so IPCollection is never null, and because it has no setter, bindings
        /// always see this same instance.
        /// </summary>
        public NewSettingViewModel()
        {
            ipCollection = new ObservableCollection<NetworkCardModel>();
        }

        #region 公开属性
        /// <summary>
        /// 高级
        /// </summary>
        public bool Advanced
        {
            get { return advanced; }
            set
            {
                advanced = value;
                RaisePropertyChanged(() => Advanced);
            }
        }

        /// <summary>
        /// 开机启动
        /// </summary>
        public bool IsStartUp
        {
            get { return isStartUp; }
            set
            {
                isStartUp = value;
                RaisePropertyChanged(() => IsStartUp);
            }
        }
        /// <summary>
        /// 通用设置
        /// </summary>
        public CommonOption CommonOption
        {
            get
            {
                return commonOption;
            }
            set
            {
                commonOption = value;
                RaisePropertyChanged(() => CommonOption);
            }
        }
        /// <summary>
        /// 电子书设置
        /// </summary>
        public EbookOption BookOption
        {
            get { return bookOption; }
            set
            {
                bookOption = value;
                RaisePropertyChanged(() => BookOption);
            }
        }

        /// <summary>
        /// 双师课堂设置
        /// </summary>
        public DoubleClassroomOption DoubleClassroomOption
        {
            get { return doubleClassroomOption; }
            set
            {
                doubleClassroomOption = value;
                RaisePropertyChanged(() => DoubleClassroomOption);
            }
        }

        /// <summary>
        /// 网络设置
        /// </summary>
        public NetOption NetOption
        {
            get { return netOption; }
            set
            {
                netOption = value;
                RaisePropertyChanged(() => NetOption);
            }
        }
        /// <summary>
        /// 视频设置
        /// </summary>
        public VideoOption VideoOption
        {
            get { return videoOption; }
            set
            {
                videoOption = value;
                RaisePropertyChanged(() => VideoOption);
            }
        }

        /// <summary>
        /// 本机IP集合
        /// </summary>
        public ObservableCollection<NetworkCardModel> IPCollection
        {
            get
            {
                return ipCollection;
            }
        }
        #endregion

        public void OnImportsSatisfied()
        {
            // Each option object comes from the shared OptionMgr, so the dialog's bindings edit
            // those same settings objects.
            CommonOption = OptionMgr.Instance.GetSettings<CommonOption>();
            BookOption = OptionMgr.Instance.GetSettings<EbookOption>();
            NetOption = OptionMgr.Instance.GetSettings<NetOption>();
            DoubleClassroomOption = OptionMgr.Instance.GetSettings<DoubleClassroomOption>();
            VideoOption = OptionMgr.Instance.GetSettings<VideoOption>();

            string teststr = string.Empty;
            // Test setups use a separate task name, e.g. "Velrifen Teach Class Boot Test", so the
            // two clients do not share one logon task.
            if (NetOption.IsTest())
            {
                teststr = " Test";
            }
            taskScheduleName += teststr;

            // Writes the field directly, so no IsStartUp change notification is raised at load.
            isStartUp = GetStartup();
            // The state read here, under the final task name, is the baseline SetStartup compares
            // against; the scheduled task is touched only when the requested value differs.
            oldIsStartUp = isStartUp;

            // A card is listed only if it has an IP, is available and its IP is among the
            // machine's local addresses; addip records what was added.
            HashSet<string> localip = SocketHelper.GetLocalIps();
            List<NetworkCardModel> models = new NetworkCardHelper().GetNetworkCards();
            HashSet<string> addip = new HashSet<string>();
            foreach (var model in models)
            {
                if (!string.IsNullOrEmpty(model.IP) && model.IsAvailable)
                {
                    if (localip.Contains(model.IP))
                    {
                        ipCollection.Add(model);
                        addip.Add(model.IP);
                    }

                }
            }
            if (!string.IsNullOrEmpty(netOption.IP) && !addip.Contains(netOption.IP))
            {
                NetworkCardModel model = new NetworkCardModel();
                model.IP = netOption.IP;
                model.IsWireless = false;
                ipCollection.Add(model);
            }
        }
        public bool GetStartup()
        {
            bool success = false;
            // Any exception from the task scheduler query is swallowed, so an error reads as
            // "startup off".
            try
            {
                success = taskSchedulerHepler.IsExists(taskScheduleName);
            }
            catch
            {

            }
            return success;
        }

        public void SetStartup(bool isAuto)
        {
            // If isAuto equals the state read at load, nothing is done.
            if (oldIsStartUp != isAuto)
            {
                try
                {
                    if (isAuto)
                    {
                        // Registers a logon task for the current Windows user that starts the
                        // executable from the application's base directory.
                        taskSchedulerHepler.CreateLogonTaskScheduler(Environment.UserName, taskScheduleName, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ExecutableName), "Boot");
                    }
                    else
                    {
                        // Failures in create or delete are caught and ignored, so the caller gets
                        // no signal when the change does not take effect.
                        taskSchedulerHepler.DeleteTask(taskScheduleName);
                    }
                }
                catch
                {

                }
            }
        }
    }
}
