// Plain stand-in for AVCommon.ScreenRecorder (captures the desktop and a microphone and encodes
// them to an H.264/AAC mp4). There is no capture or encoder behind it: Start keeps the parameters
// and the target path and leaves an empty file there, and the recorded time and first frame stay empty.
using System.Drawing;
using System.IO;
using AVCommon.Models;
using NAudio.CoreAudioApi;

namespace AVCommon
{
    public class ScreenRecorder
    {
        public ScreenCaptureH264Parameter ScreenCapturePara { get; private set; }

        public AudioCaptureAACParameter AudioCapturePara { get; private set; }

        public MMDevice AudioDevice { get; private set; }

        public string SavePath { get; private set; }

        public long RecordMilliseconds { get; private set; }

        public Bitmap FirstBitmap { get; set; }

        public byte[] FirstNV12 { get; private set; }

        public void Start(string dir, string fileName, ScreenCaptureH264Parameter screenCapturePara, MMDevice audioDevice, AudioCaptureAACParameter audioCapturePara)
        {
            SavePath = Path.Combine(dir, fileName);
            ScreenCapturePara = screenCapturePara;
            AudioDevice = audioDevice;
            AudioCapturePara = audioCapturePara;
            File.Create(SavePath).Dispose();
        }

        public void Stop()
        {
        }
    }
}
