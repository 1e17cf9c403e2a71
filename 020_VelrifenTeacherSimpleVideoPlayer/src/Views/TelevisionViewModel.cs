/*
 * Holds the state the television view binds to: the broadcast video list, the flag choosing
 * browser or local player, the playback flags, the time strings and the fold state. Every settable
 * property raises change notification, so bindings and the code-behind stay in step. The Windows
 * version check runs once, in the constructor.
 */
using CefUtility.CefWinform;
using Velrifen.TeacherSimple.Infrastructure.Data;
using Velrifen.TeacherSimple.Infrastructure.Helper;
using Velrifen.TeacherSimple.Infrastructure.Interface;
using Velrifen.TeacherSimple.Infrastructure.Net;
using Velrifen.TeacherSimple.VideoPlayer.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.ComponentModel.Composition;
using Utility.SystemSupport;

namespace Velrifen.TeacherSimple.VideoPlayer.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared), Export(typeof(TelevisionViewModel))]
    public class TelevisionViewModel : NotificationObject
    {
        private bool fullScreen;
        private double duration;
        private bool isFold;
        private bool isVlc;

        public TelevisionViewModel()
        {
            videos = new System.Collections.ObjectModel.ObservableCollection<Models.VideoMsgModel>();
            // Index is each row's 1-based place in the list.
            videos.CollectionChanged += (s, e) =>
            {
                for (int i = 0; i < videos.Count; i++)
                    videos[i].Index = i + 1;
            };

            // Windows 7 reports version 6.1, so 6.1 and any higher minor or major version pass,
            // while 6.0 fails. Example: 6.2 passes through the minor check, and 10.0 passes
            // through the major check. The flag stays false otherwise, and its setter is private.
            System.OperatingSystem osInfo = System.Environment.OSVersion;
            if (osInfo.Platform >= System.PlatformID.Win32NT)
            {
                if ((osInfo.Version.Major > 6) || (osInfo.Version.Major == 6 && osInfo.Version.Minor >= 1))//高于win7
                {
                    this.IsWin7OrBetter = true;
                }
            }

        }

        /// <summary>
        /// 是否为win7或者更高的操作系统
        /// </summary>
        public bool IsWin7OrBetter
        {
            get;
            private set;
        }

        /// <summary>
        /// 是否全屏
        /// </summary>
        public bool FullScreen
        {
            set
            {
                this.fullScreen = value;
                this.RaisePropertyChanged(() => this.FullScreen);
            }
            get
            {
                return this.fullScreen;
            }
        }
        /// <summary>
        /// 视频显示时长
        /// </summary>
        public double Duration
        {
            // Milliseconds since the selected item's play time, set each second by the view and
            // reset to zero on each selection change.
            set
            {
                this.duration = value;
                this.RaisePropertyChanged(() => this.Duration);
            }
            get
            {
                return this.duration;
            }
        }
        /// <summary>
        /// 是否闭合播放界面和轮询界面
        /// </summary>
        public bool IsFold
        {
            set
            {
                this.isFold = value;
                this.RaisePropertyChanged(() => this.IsFold);
            }
            get
            {
                return this.isFold;
            }
        }

        /// <summary>
        /// Set to true when a local file is opened. It switches the play and stop buttons from
        /// acting on the browser list to acting on the local player.
        /// </summary>
        public bool IsVlc
        {
            set
            {
                this.isVlc = value;
                this.RaisePropertyChanged(() => this.IsVlc);
            }
            get
            {
                return this.isVlc;
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<Models.VideoMsgModel> videos;
        /// <summary>
        /// Exposed only through a getter, so bindings keep one instance and items are added or
        /// removed in place.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<VideoMsgModel> Videos
        {
            get
            {
                return this.videos;
            }
        }

        private bool isPlayed;
        /// <summary>
        /// The view changes IsPlayed and IsPaused under its lock, and IsPlayed stays true while
        /// playback is paused.
        /// </summary>
        public bool IsPlayed
        {
            get
            {
                return this.isPlayed;
            }
            set
            {
                this.isPlayed = value;
                this.RaisePropertyChanged(() => this.IsPlayed);
            }
        }

        private bool isPaused;
        public bool IsPaused
        {
            set
            {
                isPaused = value;
                this.RaisePropertyChanged(() => this.IsPaused);
            }
            get
            {
                return this.isPaused;
            }
        }

        private string currentTime;
        /// <summary>
        /// The view pre-formats these strings to eight characters in the form hh:mm:ss.
        /// </summary>
        public string CurrentTime
        {
            get
            {
                return currentTime;
            }
            set
            {
                currentTime = value;
                this.RaisePropertyChanged(() => this.CurrentTime);
            }
        }

        private string totalTime;
        public string TotalTime
        {
            get
            {
                return totalTime;
            }
            set
            {
                totalTime = value;
                this.RaisePropertyChanged(() => this.TotalTime);
            }
        }

    }



}
