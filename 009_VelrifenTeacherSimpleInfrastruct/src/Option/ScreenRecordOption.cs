using System.ComponentModel.DataAnnotations;

namespace Velrifen.TeacherSimple.Infrastructure.Option
{
    /// <summary>
    /// Microphone noise gate used while recording the screen: thresholds in dB, times in ms.
    /// The defaults and limits are those of the OBS noise gate these parameters feed.
    /// </summary>
    public class ScreenRecordOption : BasicOption
    {
        private int attackTime = 25;

        [Range(0, 10000, ErrorMessage = "时间范围0-10000毫秒")]
        public int AttackTime
        {
            get { return attackTime; }
            set
            {
                attackTime = value;
                RaisePropertyChanged(() => AttackTime);
            }
        }

        private int holdTime = 200;

        [Range(0, 10000, ErrorMessage = "时间范围0-10000毫秒")]
        public int HoldTime
        {
            get { return holdTime; }
            set
            {
                holdTime = value;
                RaisePropertyChanged(() => HoldTime);
            }
        }

        private int releaseTime = 150;

        [Range(0, 10000, ErrorMessage = "时间范围0-10000毫秒")]
        public int ReleaseTime
        {
            get { return releaseTime; }
            set
            {
                releaseTime = value;
                RaisePropertyChanged(() => ReleaseTime);
            }
        }

        private float openThreshold = -26f;

        [Range(-96.0, 0.0, ErrorMessage = "阈值范围-96-0dB")]
        public float OpenThreshold
        {
            get { return openThreshold; }
            set
            {
                openThreshold = value;
                RaisePropertyChanged(() => OpenThreshold);
            }
        }

        private float closeThreshold = -32f;

        [Range(-96.0, 0.0, ErrorMessage = "阈值范围-96-0dB")]
        public float CloseThreshold
        {
            get { return closeThreshold; }
            set
            {
                closeThreshold = value;
                RaisePropertyChanged(() => CloseThreshold);
            }
        }
    }
}
