// Plain stand-in for VideoPaser, the launcher's video preview-frame extractor (a video decoder
// that opens each queued video, takes a frame and its rotation, and reports them). There is no
// decoder behind it: queued videos are never opened and no frame is ever reported.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Velrifen.TeacherSimple.Launcher.MyUtility
{
    public delegate void VideoPaseredEventHandler(string fileName, System.Drawing.Bitmap bitmap, int rotation);

    public class VideoPaser
    {
        public event VideoPaseredEventHandler OnVideoPaseredEvent;

        /// <summary>
        /// Where a video's preview frame is kept: Data\VideoFrame\ beside the program, named by the
        /// MD5 of the video's name or address.
        /// </summary>
        public static string GetFrameSavePath(string fileName)
        {
            StringBuilder name = new StringBuilder();
            using (MD5 md5 = MD5.Create())
            {
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(fileName ?? string.Empty)))
                {
                    name.Append(b.ToString("x2"));
                }
            }
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "VideoFrame", name + ".jpg");
        }

        public void Add(string fileName)
        {
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }
}
