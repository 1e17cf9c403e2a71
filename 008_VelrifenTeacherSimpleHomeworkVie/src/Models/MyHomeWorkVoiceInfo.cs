/*
 * One voice note of a homework or a submission: its server path, the local file it is saved to,
 * and whether the player is playing it now.
 */
using System;
using AudioUtility;
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Homework.Models
{
    public class MyHomeWorkVoiceInfo : NotificationObject, IAudioArg
    {
        private string voicePath;
        public string VoicePath
        {
            get { return voicePath; }
            set { voicePath = value; RaisePropertyChanged(() => VoicePath); }
        }

        private string fileFullName;
        public string FileFullName
        {
            get { return fileFullName; }
            set { fileFullName = value; RaisePropertyChanged(() => FileFullName); }
        }

        private bool isPlaying;
        public bool IsPlaying
        {
            get { return isPlaying; }
            set { isPlaying = value; RaisePropertyChanged(() => IsPlaying); }
        }

        public void OnStarted(TimeSpan totalTime)
        {
            IsPlaying = true;
        }

        public void OnPlaying(TimeSpan currentTime)
        {
        }

        public void OnStoped()
        {
            IsPlaying = false;
        }
    }
}
