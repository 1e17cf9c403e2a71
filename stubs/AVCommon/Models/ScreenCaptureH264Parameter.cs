// Stand-in for AVCommon.Models.ScreenCaptureH264Parameter: the capture and H.264 encoder settings
// 015 RecordScreen sets.
namespace AVCommon.Models
{
    public class ScreenCaptureH264Parameter
    {
        public int Bitrate { get; set; }

        public int MaxBitrate { get; set; }

        public float Scale { get; set; }

        public int CaptureFrameRate { get; set; }

        public int Keyintmax { get; set; }

        public int Redundant { get; set; }

        public bool NotCombineNal { get; set; }

        public bool NotRepeatheaders { get; set; }

        public bool NotUnPack { get; set; }

        public bool IsObs { get; set; }

        public int EncodeWidth { get; set; }

        public int EncodeHeight { get; set; }

        public int CaptureWidth { get; set; }

        public int CaptureHeight { get; set; }

        public int Threads { get; set; }
    }
}
