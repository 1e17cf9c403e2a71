/*
 * Runs the settings window. MEF composes the view with its view model, and the view model imports
 * the common, net, record and ebook sub-setting views and lists them in SubSettings. On confirm
 * the view reads each sub-view's model, stops at the first validation error, applies the startup
 * choice, then saves the four option objects through OptionMgr and collects the change lists. An
 * IP change is applied at once through IPListener, while any other change flagged for restart
 * shows a notice before the window closes. Cancel only closes the window.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.Prism.ViewModel;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Microsoft.Practices.ServiceLocation;
using IPCommon;
using Utility.SettingsProvider;

namespace Velrifen.TeacherSimple.GeneralSetting.Views
{
    [Export(typeof(SettingView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SettingView : UserControl
    {
        public SettingView()
        {
            InitializeComponent();

            // Lets the header grid work as a title bar for dragging the host window.
            this.headeGrid.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.HeadeGrid_MouseLeftButtonDown);
        }

        void HeadeGrid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Window.DragMove throws unless the left button is down, which is why the pressed
            // state is checked first.
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
            {
                System.Windows.Window.GetWindow(this).DragMove();
            }
        }

        /// <summary>
        /// MEF sets the view model through this import. It is kept only as DataContext, so the
        /// getter casts DataContext back, and XAML bindings and code-behind use the same object.
        /// </summary>
        [Import]
        public SettingViewModel ViewModel
        {
            get { return (SettingViewModel)this.DataContext; }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Validation runs in the order net, record, common. Only the first non-empty Error is
        /// shown, and the method returns before the startup task is touched or anything is saved.
        /// </summary>
        private void ConfirmButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(ViewModel.NetSetting.ViewModel.NetOption.Error))
            {
                UIUtility.Notification.Notify(ViewModel.NetSetting.ViewModel.NetOption.Error, "", System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, UIUtility.NotifyIcon.Error, true, 2000);
                return;
            }

            if (!string.IsNullOrEmpty(ViewModel.RecordSetting.ViewModel.ScreenRecordOption.Error))
            {
                UIUtility.Notification.Notify(ViewModel.RecordSetting.ViewModel.ScreenRecordOption.Error, "", System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, UIUtility.NotifyIcon.Error, true, 2000);
                return;
            }

            if (!string.IsNullOrEmpty(ViewModel.CommonSetting.ViewModel.CommonOption.Error))
            {
                UIUtility.Notification.Notify(ViewModel.CommonSetting.ViewModel.CommonOption.Error, "", System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, UIUtility.NotifyIcon.Error, true, 2000);
                return;
            }

            // The startup choice is applied before the options are saved. SetStartup creates or
            // deletes the logon task only when the value differs from the one read when the common
            // view model was built.
            ViewModel.CommonSetting.ViewModel.SetStartup(ViewModel.CommonSetting.ViewModel.IsStartUp);

            // Each SaveSettings call returns the changed settings for one option object. All four
            // saves finish before any change is inspected, and the code treats a null list the
            // same as an empty one.
            var netChanges = OptionMgr.Instance.SaveSettings(ViewModel.NetSetting.ViewModel.NetOption);
            var recordChanges = OptionMgr.Instance.SaveSettings(ViewModel.RecordSetting.ViewModel.ScreenRecordOption);
            var ebookChanges = OptionMgr.Instance.SaveSettings(ViewModel.EbookSetting.ViewModel.BookOption);
            var commonChanges = OptionMgr.Instance.SaveSettings(ViewModel.CommonSetting.ViewModel.CommonOption);

            bool needReboot = false;
            // A single change with Description.Restart set in any of the four lists is enough to
            // set needReboot.
            if (recordChanges != null && recordChanges.Count > 0)
            {
                if (recordChanges.FirstOrDefault(x => x.Description.Restart) != null)
                    needReboot = true;
            }
            if (netChanges != null && netChanges.Count > 0)
            {
                // The IP change is found by matching the declaring type and the property name
                // taken from the lambda, so the comparison follows the IP property's name.
                var netChange = netChanges.FirstOrDefault(x => x.Description.T == typeof(NetOption) && x.Description.Property.Name == PropertySupport.ExtractPropertyName(() => new NetOption().IP));
                if (netChange != null)
                {
                    // The IP change is removed and the new address applied live, so an IP edit
                    // alone never raises the restart notice. For example, if IP is the only net
                    // change, the list becomes empty and needReboot stays false here.
                    netChanges.Remove(netChange);
                    ServiceLocator.Current.GetInstance<IPListener>().ApplyCurrent(ViewModel.NetSetting.ViewModel.NetOption.IP);
                }
                if (netChanges.FirstOrDefault(x => x.Description.Restart) != null)
                    needReboot = true;
            }
            if (ebookChanges != null && ebookChanges.Count > 0)
            {
                if (ebookChanges.FirstOrDefault(x => x.Description.Restart) != null)
                    needReboot = true;
            }
            if (commonChanges != null && commonChanges.Count > 0)
            {
                if (commonChanges.FirstOrDefault(x => x.Description.Restart) != null)
                    needReboot = true;
            }

            if (needReboot)
            {
                UIUtility.Notification.Notify("请重启程序", "", System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, UIUtility.NotifyIcon.Success, true, 2000);
            }
            // The window closes after saving whether or not a restart notice was shown.
            System.Windows.Window.GetWindow(this).Close();
        }

        /// <summary>
        /// Closes without calling SetStartup or SaveSettings.
        /// </summary>
        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Window.GetWindow(this).Close();
        }
    }

    /// <summary>
    /// A non-shared MEF part, so each composition gets its own view model and its own sub-setting
    /// views.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(SettingViewModel))]
    public class SettingViewModel : NotificationObject, IPartImportsSatisfiedNotification
    {
        Views.SubSettings.CommonSettingView commonSetting;
        Views.SubSettings.NetSettingView netSetting;
        Views.SubSettings.RecordSettingView recordSetting;
        Views.SubSettings.EbookSettingView ebookSetting;

        private string version;

        private ObservableCollection<UserControl> subSettings;
        /// <summary>
        /// The collection is created here because OnImportsSatisfied adds to it after MEF has set
        /// the four view imports.
        /// </summary>
        public SettingViewModel()
        {
            this.subSettings = new ObservableCollection<UserControl>();
            Version = "1.1.62.50417";
        }

        /// <summary>
        /// MEF calls this after all imports are set, so all four sub-views are present here. They
        /// are added in the order common, net, record, ebook, and the common page is marked
        /// selected.
        /// </summary>
        public void OnImportsSatisfied()
        {
            commonSetting.ViewModel.IsSelected = true;
            subSettings.Add(commonSetting);
            subSettings.Add(netSetting);
            subSettings.Add(recordSetting);
            subSettings.Add(ebookSetting);
        }

        /// <summary>
        /// Each sub-view import raises PropertyChanged, so bindings refresh when MEF assigns it.
        /// </summary>
        [Import]
        public Views.SubSettings.CommonSettingView CommonSetting
        {
            get { return this.commonSetting; }
            set
            {
                this.commonSetting = value;
                this.RaisePropertyChanged(() => this.CommonSetting);
            }
        }
        [Import]
        public Views.SubSettings.NetSettingView NetSetting
        {
            get { return this.netSetting; }
            set
            {
                this.netSetting = value;
                this.RaisePropertyChanged(() => this.NetSetting);
            }
        }
        [Import]
        public Views.SubSettings.RecordSettingView RecordSetting
        {
            get { return this.recordSetting; }
            set
            {
                this.recordSetting = value;
                this.RaisePropertyChanged(() => this.RecordSetting);
            }
        }

        [Import]
        public Views.SubSettings.EbookSettingView EbookSetting
        {
            get { return this.ebookSetting; }
            set
            {
                this.ebookSetting = value;
                this.RaisePropertyChanged(() => this.EbookSetting);
            }
        }

        /// <summary>
        /// Set once in the constructor to a fixed string and raised for binding.
        /// </summary>
        public string Version
        {
            get => version; set
            {
                version = value;
                this.RaisePropertyChanged(() => this.Version);
            }
        }

        /// <summary>
        /// Read-only: the instance never changes, and bindings see items added through the
        /// observable collection.
        /// </summary>
        public ObservableCollection<UserControl> SubSettings
        {
            get => subSettings;

        }
    }
}
