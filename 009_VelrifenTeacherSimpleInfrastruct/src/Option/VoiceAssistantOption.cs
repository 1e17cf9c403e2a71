namespace Velrifen.TeacherSimple.Infrastructure.Option
{
    /// <summary>
    /// Voice assistant settings: start with the launcher, the microphone (by friendly name) and
    /// the silence threshold in dB.
    /// </summary>
    public class VoiceAssistantOption : BasicOption
    {
        private bool autoStart;

        public bool AutoStart
        {
            get { return autoStart; }
            set
            {
                autoStart = value;
                RaisePropertyChanged(() => AutoStart);
            }
        }

        private string microphoneName;

        public string MicrophoneName
        {
            get { return microphoneName; }
            set
            {
                microphoneName = value;
                RaisePropertyChanged(() => MicrophoneName);
            }
        }

        private float silenceThreshold;

        public float SilenceThreshold
        {
            get { return silenceThreshold; }
            set
            {
                silenceThreshold = value;
                RaisePropertyChanged(() => SilenceThreshold);
            }
        }
    }
}
