using Microsoft.Practices.Prism.ViewModel;
using System.Windows.Input;

namespace Velrifen.TeacherSimple.VideoPlayer.Models
{
    /// <summary>
    /// One row of the television list: the stored notice, its place in the list and whether it is
    /// the one playing.
    /// </summary>
    public class VideoMsgModel : NotificationObject
    {
        /// <summary>
        /// The row's play button raises this with the row as parameter; the list handles it.
        /// </summary>
        public static readonly RoutedCommand PlayCommand = new RoutedCommand("VideoPlay", typeof(VideoMsgModel));

        VideoNoticeInfo videoMsg;
        public VideoNoticeInfo VideoMsg { get { return videoMsg; } set { videoMsg = value; RaisePropertyChanged(() => VideoMsg); } }

        int index;
        /// <summary>
        /// 1-based position in the list.
        /// </summary>
        public int Index { get { return index; } set { index = value; RaisePropertyChanged(() => Index); } }

        bool isPlayed;
        public bool IsPlayed
        {
            get { return isPlayed; }
            set
            {
                isPlayed = value;
                RaisePropertyChanged(() => IsPlayed);
                RaisePropertyChanged(() => IsPlayedBackgroundColor);
                RaisePropertyChanged(() => IsPlayedForegroundColor);
            }
        }

        public string IsPlayedBackgroundColor
        {
            get { return isPlayed ? "#FFFFA500" : "#FF444444"; }
        }

        public string IsPlayedForegroundColor
        {
            get { return isPlayed ? "#FFFFFFFF" : "#FFCCCCCC"; }
        }

        public ICommand VideoPlayCommand
        {
            get { return PlayCommand; }
        }
    }
}
