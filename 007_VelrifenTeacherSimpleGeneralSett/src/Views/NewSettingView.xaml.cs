/*
 * Code-behind for a settings dialog: MEF exports a new instance per import and injects its view
 * model, which becomes the DataContext the XAML binds to. The two file-picker buttons only write
 * the chosen path into the view model's book or double-classroom option. Confirm checks the net
 * and common options for errors, applies the startup flag, and saves five option groups through
 * OptionMgr. It applies an IP change at once and asks for a restart if any other saved change is
 * flagged for one. Cancel, and a Confirm that passes its checks, close the hosting window.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using UIUtility;

namespace Velrifen.TeacherSimple.GeneralSetting.Views
{
    /// <summary>
    /// NewSettingView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(NewSettingView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class NewSettingView : System.Windows.Controls.UserControl
    {
        public NewSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setter stores the imported instance as DataContext, so bindings see it. The getter
        /// casts DataContext back, so it throws if DataContext was replaced by another type.
        /// </summary>
        [Import]
        public NewSettingViewModel ViewModel
        {
            get { return (NewSettingViewModel)DataContext; }
            set { DataContext = value; }
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is passed to OptionMgr on this path, so the settings store is left
            // unchanged.
            Window.GetWindow(this).Close();
        }

        private void SelectEbookButton_Click(object sender, RoutedEventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                // With DereferenceLinks off, choosing a shortcut yields the shortcut file's own
                // path, not its target.
                dialog.DereferenceLinks = false;
                dialog.Multiselect = false;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    var filePath = dialog.FileName;
                    // FileName is checked despite an OK result, so an empty path never overwrites
                    // the current BookPath.
                    if (string.IsNullOrEmpty(filePath))
                    {
                        return;
                    }
                    ViewModel.BookOption.BookPath = filePath;
                }
            }
        }

        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            // Net errors are checked before common ones and only the first is shown. Returning
            // before any save leaves all groups unsaved and the window open for correction.
            if (!string.IsNullOrEmpty(ViewModel.NetOption.Error))
            {
                Notification.Notify(ViewModel.NetOption.Error, "", System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, UIUtility.NotifyIcon.Error, true, 2000);
                return;
            }
            if (!string.IsNullOrEmpty(ViewModel.CommonOption.Error))
            {
                Notification.Notify(ViewModel.CommonOption.Error, "", System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, UIUtility.NotifyIcon.Error, true, 2000);
                return;
            }

            // The startup flag is applied before saving, whether or not any option group has
            // changes.
            ViewModel.SetStartup(ViewModel.IsStartUp);
            // Each SaveSettings call returns a list of change records, which may be null. Every
            // record's Description carries the owning type, the property and a Restart flag.
            var netChanges = OptionMgr.Instance.SaveSettings(ViewModel.NetOption);
            var bookChanges = OptionMgr.Instance.SaveSettings(ViewModel.BookOption);
            var commonChanges = OptionMgr.Instance.SaveSettings(ViewModel.CommonOption);
            var doubleChanges = OptionMgr.Instance.SaveSettings(ViewModel.DoubleClassroomOption);
            var videoChanges = OptionMgr.Instance.SaveSettings(ViewModel.VideoOption);
            bool restart = false;
            if (netChanges != null && netChanges.Count > 0)
            {
                
                // If NetOption.IP changed, its record is removed before the Restart scan and the
                // listener gets the new IP now. So an IP change alone never triggers the restart
                // prompt, even if it is flagged.
                var restartRecord = netChanges.FirstOrDefault(x => x.Description.T == typeof (NetOption) && x.Description.Property.Name == PropertySupport.ExtractPropertyName(() => new NetOption().IP));
                if (restartRecord != null)
                {
                    netChanges.Remove(restartRecord);
                    ServiceLocator.Current.GetInstance<IPCommon.IPListener>().ApplyCurrent(ViewModel.NetOption.IP);
                }
                if (netChanges.FirstOrDefault(x => x.Description.Restart) != null)
                {
                    restart = true;
                }
            }
            // The remaining groups are only scanned for Restart. Any one flagged change sets
            // restart, and later groups cannot clear it.
            if (bookChanges != null && bookChanges.Count > 0)
            {
                if (bookChanges.FirstOrDefault(x => x.Description.Restart) != null)
                {
                    restart = true;
                }
            }
            if (commonChanges != null && commonChanges.Count > 0)
            {
                if (commonChanges.FirstOrDefault(x => x.Description.Restart) != null)
                {
                    restart = true;
                }
            }
            if (doubleChanges != null && doubleChanges.Count > 0)
            {
                if (doubleChanges.FirstOrDefault(x => x.Description.Restart) != null)
                {
                    restart = true;
                }
            }
            if (videoChanges != null && videoChanges.Count > 0)
            {
                if (videoChanges.FirstOrDefault(x => x.Description.Restart) != null)
                {
                    restart = true;
                }
            }
            // The restart prompt is shown just before the window closes, so the dialog closes
            // either way.
            if (restart)
            {
                Notification.Notify("请重启程序", "", System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, UIUtility.NotifyIcon.Information, true, 2000);
            }
            Window.GetWindow(this).Close();
        }

        private void SelectDoubleClassroomOptionButton_Click(object sender, RoutedEventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.DereferenceLinks = false;
                dialog.Multiselect = false;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    var filePath = dialog.FileName;
                    if (string.IsNullOrEmpty(filePath))
                    {
                        return;
                    }
                    // As with the ebook picker, this only updates the view model; the path is
                    // persisted only when Confirm saves DoubleClassroomOption.
                    ViewModel.DoubleClassroomOption.Path = filePath;
                }
            }
        }
    }
}
