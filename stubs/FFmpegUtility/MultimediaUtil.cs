// Plain stand-in for FFmpegUtility.MultimediaUtil (lists DirectShow devices). With no DirectShow
// behind it, it finds no video input device.
using DirectShowLib;

namespace FFmpegUtility
{
    public static class MultimediaUtil
    {
        public static DsDevice[] VideoInputDevices
        {
            get { return new DsDevice[0]; }
        }
    }
}
