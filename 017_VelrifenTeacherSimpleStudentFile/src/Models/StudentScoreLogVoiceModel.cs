/*
 * Describes one voice note and drives a three-step playback indicator. OnStarted resets the
 * throttle mark, OnPlaying advances Tick at most once per 200 ms, and OnStoped restores Tick to 3.
 * Tick changes are posted to the WPF dispatcher, so they run on the UI thread and need a running
 * Application.
 */
using Microsoft.Practices.Prism.ViewModel;
using System;
using AudioUtility;
using System.Windows;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    public class StudentScoreLogVoiceModel : NotificationObject, IAudioArg
    {
        private string url;
        public string Url
        {
            get { return url; }
            set { url = value; RaisePropertyChanged(() => Url); }
        }

        private string fileFullName;
        public string FileFullName
        {
            get { return fileFullName; }
            set { fileFullName = value; RaisePropertyChanged(() => FileFullName); } 
        }

        private string time;
        public string Time
        {
            get { return time; }
            set { time = value; RaisePropertyChanged(() => Time); }
        }

        private TimeSpan tickTime = TimeSpan.FromMilliseconds(0);

        public void OnStarted(TimeSpan totalTime)
        {
            // The totalTime argument is not used; only the throttle mark is reset.
            tickTime = TimeSpan.FromMilliseconds(0);
        }

        public void OnStoped()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Tick = 3;
                }));
        }

        public void OnPlaying(TimeSpan currentTime)
        {
            // More than 200 ms must pass. After a start, 250 ms ticks and moves the mark to 250,
            // 400 ms (150 ms later) is skipped, and 460 ms ticks again.
            if ((currentTime - tickTime).TotalMilliseconds > 200)
            {
                tickTime = currentTime;
                TryTick();
            }
        }

        private int tick = 3;
        public int Tick 
        {
            get { return tick; }
            set { tick = value; RaisePropertyChanged(() => Tick); }
        }

        private void TryTick()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Cycles 1, 2, 3, 1, so from the resting value 3 the first tick shows 1.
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
    }
}
