/*
 * Runs the version check and offers the upgrade. Start checks the server in the background; a
 * newer release opens UpgradeView in a dialog. Show marks the check as asked for by the user, who
 * is then also told when the program is up to date or the check failed. Close stops a running
 * download and closes the dialog.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using UIUtility;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.Launcher.Helper;

namespace Velrifen.TeacherSimple.Launcher.Views
{
    [Export(typeof(VersionUpdateView))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class VersionUpdateView
    {
        private bool isChecking;
        private bool showRequested;
        private UpgradeView upgradeView;
        private Window window;

        public void Start()
        {
            if (isChecking)
            {
                return;
            }
            isChecking = true;
            showRequested = false;
            BackgroundThread.Run(OptionMgr.Instance.GetSettings<NetOption>().AdaptHttpUrl, null, CheckBegin, CheckEnd, CheckError);
        }

        public void Show()
        {
            showRequested = true;
            if (window != null)
            {
                window.Activate();
            }
        }

        public void Close()
        {
            if (window != null)
            {
                window.Close();
            }
        }

        private object CheckBegin(object url)
        {
            return new VersionChecker((string)url).GetNewVersion();
        }

        private void CheckEnd(object result)
        {
            isChecking = false;
            var version = result as VersionModel;
            if (version != null)
            {
                ShowUpgrade(version);
            }
            else if (showRequested)
            {
                Notification.Notify("已是最新版本", string.Empty, HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Information, true, 2000);
            }
        }

        private void CheckError(Exception ex)
        {
            isChecking = false;
            if (showRequested)
            {
                Notification.Notify(ex.Message, string.Empty, HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Error, true, 2000);
            }
        }

        private void ShowUpgrade(VersionModel version)
        {
            if (window != null)
            {
                upgradeView.ViewModel.VersionData = version;
                window.Activate();
                return;
            }
            upgradeView = new UpgradeView();
            upgradeView.ViewModel.VersionData = version;
            window = WindowFactory.CreateDialog(upgradeView, "版本更新");
            WindowFactory.SetOwner(Application.Current.MainWindow, window);
            window.Closing += (s, e) =>
            {
                upgradeView.Cancel();
                window = null;
            };
            window.Show();
        }
    }
}
