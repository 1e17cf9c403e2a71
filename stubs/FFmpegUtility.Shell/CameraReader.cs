// Plain stand-in for FFmpegUtility.Shell.CameraReader (reads I420 frames from a DirectShow camera
// through FFmpeg). There is no camera behind it: Init keeps the name and fails (-1), GetData gives
// no frame (null) and the size stays 0.
namespace FFmpegUtility.Shell
{
    public class CameraReader
    {
        public string DeviceName { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public int Init(string deviceName)
        {
            DeviceName = deviceName;
            return -1;
        }

        public byte[] GetData()
        {
            return null;
        }

        public void Release()
        {
            DeviceName = null;
        }
    }
}
