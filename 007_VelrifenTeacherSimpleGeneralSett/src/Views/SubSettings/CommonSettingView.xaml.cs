/*
 * Runs the common settings page. The view shows the version-log button only when NetOption reports
 * a test build and reports any failure to open the log as a notification. The view model treats
 * auto start as the existence of a named scheduled logon task. It reads that state on construction
 * and keeps it for comparison. SettingView later passes the bound IsStartUp to SetStartup, which
 * changes the task only when the choice differs. CommonOption is loaded once MEF has composed the
 * part.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Velrifen.TeacherSimple.GeneralSetting.Models;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Microsoft.Practices.Prism.Commands;
using UIUtility;
using ComUtility;
using Microsoft.Practices.Prism.ViewModel;
using Velrifen.TeacherSimple.Infrastructure;

namespace Velrifen.TeacherSimple.GeneralSetting.Views.SubSettings
{
    [Export(typeof(CommonSettingView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class CommonSettingView : UserControl
    {
        public CommonSettingView()
        {
            InitializeComponent();

            var net = OptionMgr.Instance.GetSettings<NetOption>();

            // The button is visible only in test builds, and the click handler checks IsTest again
            // before acting.
            if (!net.IsTest())
            {
                VersionLogButton.Visibility = Visibility.Collapsed;
            }
        }

        [Import]
        public CommonSettingViewModel ViewModel
        {
            get { return (CommonSettingViewModel)this.DataContext; }
            set
            {
                this.DataContext = value;
            }
        }

        private void VersionLogButton_Click(object sender, RoutedEventArgs e)
        {
            var net = OptionMgr.Instance.GetSettings<NetOption>();

            if (net.IsTest())
            {
                try
                {
                    System.Diagnostics.Process.Start("http://versionlog.example/noteshare?id=teacher-client");
                }
                catch (Exception ex)
                {
                    Notification.Notify(ex.Message, "", HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Error, true, 2000);
                }
            }
        }
    }

    [Export(typeof(CommonSettingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CommonSettingViewModel : BaseSubViewModel, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        #region StartUp
        /// <summary>
        /// Joined to the application base directory to form the path that the logon task runs.
        /// </summary>
        const string ExecutableName = "TeacherClientSimple.exe";

        ComUtility.TaskSchedulerHepler taskSchedulerHepler = new TaskSchedulerHepler();
        string taskScheduleName = "Velrifen Teach Class Boot";

        /// <summary>
        /// Startup state read in the constructor. SetStartup compares against it so unchanged
        /// choices make no task scheduler calls.
        /// </summary>
        bool oldIsStartUp = false;
        #endregion

        CommonOption commonOption;

        ILauncherModule launcherModule;

        bool isStartUp;

        public CommonSettingViewModel()
        {
            Header = "基本设置";

            var net = OptionMgr.Instance.GetSettings<NetOption>();
            string v = string.Empty;
            if (net.IsTest())
            {
                v = " Test";
            }
            // A test build gets its own task name, for example "Velrifen Teach Class Boot Test", so
            // it does not replace the normal build's logon task.
            taskScheduleName += v;

            // This must come after the suffix is appended, because the lookup uses the final task
            // name.
            this.isStartUp = GetStartup();
            oldIsStartUp = this.isStartUp;
        }

        public CommonOption CommonOption
        {
            get => commonOption; set
            {
                commonOption = value;
                this.RaisePropertyChanged(() => this.CommonOption);
            }
        }


        /// <summary>
        /// AllowDefault lets composition succeed with null when no launcher module is exported, and
        /// AllowRecomposition lets MEF replace the value later.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public ILauncherModule LauncherModule
        {
            get => launcherModule; set
            {
                launcherModule = value;
                this.RaisePropertyChanged(() => this.LauncherModule);
            }
        }

        /// <summary>
        /// Loaded here and not in the constructor, so CommonOption is null until MEF finishes
        /// composing this part.
        /// </summary>
        public void OnImportsSatisfied()
        {
            CommonOption = OptionMgr.Instance.GetSettings<CommonOption>();
        }

        #region 基础设置
        public bool IsStartUp
        {
            get => isStartUp; set
            {
                isStartUp = value;
                this.RaisePropertyChanged(() => this.IsStartUp);
            }
        }

        /// <summary>
        /// Returns true only if a task with the computed name exists. Any exception from the check
        /// leaves the result false.
        /// </summary>
        public bool GetStartup()
        {
            bool isAutoStart = false;
            try
            {
                isAutoStart = taskSchedulerHepler.IsExists(taskScheduleName);

            }
            catch { }
            return isAutoStart;
        }
        /// <summary>
        /// Called by SettingView on confirm. When isAuto is true it creates a logon task for the
        /// current user that runs the executable from the base directory with "Boot"; when false it
        /// deletes the task. Exceptions are caught so that saving still goes on.
        /// </summary>
        public void SetStartup(bool isAuto)
        {
            if (oldIsStartUp != isAuto)
            {
                try
                {
                    if (isAuto)
                    {
                        var exe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ExecutableName);
                        taskSchedulerHepler.CreateLogonTaskScheduler(Environment.UserName, taskScheduleName, exe, "Boot");
                    }
                    else
                    {
                        taskSchedulerHepler.DeleteTask(taskScheduleName);
                    }
                }
                catch
                {
                }
            }
        }
        #endregion
    }
}
