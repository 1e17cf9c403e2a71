/*
 * Holds the player panel's state for binding, each setter raising PropertyChanged through Prism's
 * NotificationObject on every assignment, even with an unchanged value. SimpleVideoView writes all
 * of it: IsPlayed and IsPaused drive its play button logic, CurrentTime and TotalTime hold "mm:ss"
 * text, VideoWidth and VideoHeight the size after the swap for 90 or 270 degree rotation, and
 * ParentWindow the window found on Loaded.
 */
using System.Windows;
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.UICommon.Controls
{
    /// <summary>
    /// SimpleVideoView的视图模型
    /// </summary>
    public class SimpleVideoViewModel : NotificationObject
    {
        /// <summary>
        /// True from OpenFile or a reopen until the player reports it stopped; the end of the media
        /// leaves it true.
        /// </summary>
        bool isPlayed;

        /// <summary>
        /// 已经播放了
        /// </summary>
        public bool IsPlayed
        {
            get { return this.isPlayed; }
            set { this.isPlayed = value; this.RaisePropertyChanged("IsPlayed"); }
        }

        /// <summary>
        /// Only meaningful while IsPlayed is true; cleared whenever playback starts or stops.
        /// </summary>
        bool isPaused;

        /// <summary>
        /// 已经暂停了
        /// </summary>
        public bool IsPaused
        {
            get { return this.isPaused; }
            set { this.isPaused = value; this.RaisePropertyChanged("IsPaused"); }
        }


        string currentTime;

        /// <summary>
        /// 当前播放时间
        /// </summary>
        public string CurrentTime
        {
            get { return this.currentTime; }
            set { this.currentTime = value; this.RaisePropertyChanged("CurrentTime"); }
        }

        string totalTime;

        /// <summary>
        /// 总时间
        /// </summary>
        public string TotalTime
        {
            get { return this.totalTime; }
            set { this.totalTime = value; this.RaisePropertyChanged("TotalTime"); }
        }

        int videoWidth;

        /// <summary>
        /// 视频的宽度
        /// </summary>
        public int VideoWidth
        {
            get { return this.videoWidth; }
            set { this.videoWidth = value; this.RaisePropertyChanged("VideoWidth"); }
        }

        int videoHeight;

        /// <summary>
        /// 视频的高度
        /// </summary>
        public int VideoHeight
        {
            get { return this.videoHeight; }
            set { this.videoHeight = value; this.RaisePropertyChanged("VideoHeight"); }
        }

        Window parentWindow;

        /// <summary>
        /// 父窗口
        /// </summary>
        public Window ParentWindow
        {
            get { return this.parentWindow; }
            set { this.parentWindow = value; this.RaisePropertyChanged("ParentWindow"); }
        }
    }
}
