// Plain stand-in for FFmpegUtility.H264Decoder (an FFmpeg H.264 decoder that hands each decoded
// image to a callback). There is no decoder behind it: it keeps the callback and never calls it.
using System;

namespace FFmpegUtility
{
    public delegate void H264DecodeCallback(IntPtr ptr, int length, int codeIndex, int width, int height, int i_type);

    public class H264Decoder
    {
        private readonly H264DecodeCallback callback;

        public H264Decoder(H264DecodeCallback callback)
        {
            this.callback = callback;
        }

        public void Init()
        {
        }

        public void InPutData(byte[] data)
        {
        }

        public void Release()
        {
        }
    }
}
