// Stand-in for AVCommon.Models.AudioCaptureAACParameter: the microphone noise gate and AAC settings
// 015 RecordScreen sets (times in ms, thresholds in dB).
namespace AVCommon.Models
{
    public class AudioCaptureAACParameter
    {
        public bool IsDenoise { get; set; }

        public int AttackTime { get; set; }

        public int HoldTime { get; set; }

        public int ReleaseTime { get; set; }

        public float OpenThreshold { get; set; }

        public float CloseThreshold { get; set; }
    }
}
