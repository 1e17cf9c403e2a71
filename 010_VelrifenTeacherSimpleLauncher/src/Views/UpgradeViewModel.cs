/*
 * State of the upgrade download shown by UpgradeView: the release offered and the download's
 * progress and outcome.
 */
using Microsoft.Practices.Prism.ViewModel;
using Velrifen.Adaptor.Common.Models;

namespace Velrifen.TeacherSimple.Launcher.Views
{
    public class UpgradeViewModel : NotificationObject
    {
        private VersionModel versionData;
        private bool isDownloading;
        private string message;
        private long progress;
        private long totalLength;
        private bool isCompleted;
        private bool isError;

        public VersionModel VersionData
        {
            get { return versionData; }
            set { versionData = value; RaisePropertyChanged(() => VersionData); }
        }

        public bool IsDownloading
        {
            get { return isDownloading; }
            set { isDownloading = value; RaisePropertyChanged(() => IsDownloading); }
        }

        public string Message
        {
            get { return message; }
            set { message = value; RaisePropertyChanged(() => Message); }
        }

        public long Progress
        {
            get { return progress; }
            set { progress = value; RaisePropertyChanged(() => Progress); }
        }

        public long TotalLength
        {
            get { return totalLength; }
            set { totalLength = value; RaisePropertyChanged(() => TotalLength); }
        }

        public bool IsCompleted
        {
            get { return isCompleted; }
            set { isCompleted = value; RaisePropertyChanged(() => IsCompleted); }
        }

        public bool IsError
        {
            get { return isError; }
            set { isError = value; RaisePropertyChanged(() => IsError); }
        }
    }
}
