/*
 * Wraps one NoticeInfo for display and lets the audio player report progress while it plays
 * FileFullName. During playback Tick cycles through 1, 2 and 3 roughly every 200 ms on the UI
 * thread, and it returns to 3 when playback stops. Document, ContainerWidth and ItemHeight hold
 * layout state for the view.
 */
using AudioUtility;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Utility.Serialize;

namespace Velrifen.TeacherSimple.Launcher.Models
{
    public class NoticeData : NotificationObject, AudioUtility.IAudioArg
    {

        NoticeInfo notice;
        public NoticeInfo Notice
        {
            get
            {
                return notice;
            }
            set
            {
                notice = value;
                this.RaisePropertyChanged(() => this.Notice);
                this.RaisePropertyChanged(() => this.Time);
            }
        }

        /// <summary>
        /// The notice's LocalTime (Unix milliseconds) as a local time, for the notice rows to show.
        /// </summary>
        public DateTime Time
        {
            get
            {
                return notice == null ? DateTime.MinValue : TimeHelper.UTCToDateTime(notice.LocalTime);
            }
        }
        String fileFullName;
        public String FileFullName
        {
            get
            {
                return fileFullName;
            }
            set
            {
                fileFullName = value;
                this.RaisePropertyChanged(() => this.FileFullName);
            }
        }

        /// <summary>
        /// Resets the throttle so the first ticks of a new playback are measured from zero.
        /// </summary>
        public void OnStarted(TimeSpan totalTime)
        {
            tickTime = TimeSpan.FromMilliseconds(0);
        }

        public void OnStoped()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Tick = 3;
            }));
        }


        TimeSpan tickTime = TimeSpan.FromMilliseconds(0);

        /// <summary>
        /// Throttle example: starting from 0, a report at 250 ms ticks and stores 250, a report at
        /// 400 ms is skipped, and one at 460 ms ticks again.
        /// </summary>
        public void OnPlaying(TimeSpan currentTime)
        {
            if ((currentTime - tickTime).TotalMilliseconds > 200)
            {
                tickTime = currentTime;
                TryTick();
            }
        }
        /// <summary>
        /// The UI-thread step walks Tick 3→1→2→3→1, so the view sees a repeating three-frame cycle.
        /// </summary>
        void TryTick()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Tick < 3)
                {
                    Tick++;
                }
                else
                {
                    Tick = 1;
                }

            }));

        }

        /// <summary>
        /// 3 is the resting value, both before playback and after OnStoped.
        /// </summary>
        int tick =3 ;
        public int Tick
        {
            get
            {
                return tick;
            }
            set
            {
                tick = value;
                this.RaisePropertyChanged(() => this.Tick);
            }
        }

        RichTextBox document;
        public RichTextBox Document
        {
            get
            {
                return document;
            }
            set
            {
                document = value;
                this.RaisePropertyChanged(() => this.Document);
            }
        }
        double containerWidth;
        public double ContainerWidth
        {
            get
            {
                return containerWidth;
            }
            set
            {
                containerWidth = value;
                this.RaisePropertyChanged(() => this.ContainerWidth);
            }
        }

        double itemHeight;
        public double ItemHeight
        {
            get
            {
                return itemHeight;
            }
            set
            {
                itemHeight = value;
                this.RaisePropertyChanged(() => this.ItemHeight);
            }
        }
    }
}
