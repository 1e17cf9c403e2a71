using AudioUtility;
using System;

namespace Velrifen.TeacherSimple.Launcher.Models
{
    public class PromptAudioModel : IAudioArg
    {
        public String FileFullName { get; set; }

        public void OnPlaying(TimeSpan currentTime)
        {

        }

        public void OnStarted(TimeSpan totalTime)
        {

        }

        public void OnStoped()
        {

        }
    }
}
