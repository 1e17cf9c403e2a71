// Plain stand-in for FFmpegUtility.Shell.ImageSwscale (the FFmpeg scaler's output-size rule).
// It leaves the size as given.
namespace FFmpegUtility.Shell
{
    public static class ImageSwscale
    {
        public static void OutPutRect(ref int width, ref int height, int align)
        {
        }
    }
}
