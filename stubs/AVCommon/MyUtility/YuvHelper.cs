// Replacement for AVCommon.MyUtility.YuvHelper: turns one NV12 frame (a Y plane, then interleaved
// U,V at half resolution) into a 24-bit RGB bitmap with the BT.601 video-range formulas.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace AVCommon.MyUtility
{
    public class YuvHelper
    {
        public Bitmap ConvertNV12ToBitmap(int width, int height, byte[] nv12)
        {
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            byte[] rgb = new byte[data.Stride * height];
            int uvStart = width * height;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int uv = uvStart + (y / 2) * width + (x / 2) * 2;
                    int c = nv12[y * width + x] - 16;
                    int d = nv12[uv] - 128;
                    int e = nv12[uv + 1] - 128;
                    int i = y * data.Stride + x * 3;
                    rgb[i] = Clamp((298 * c + 516 * d + 128) >> 8);
                    rgb[i + 1] = Clamp((298 * c - 100 * d - 208 * e + 128) >> 8);
                    rgb[i + 2] = Clamp((298 * c + 409 * e + 128) >> 8);
                }
            }
            Marshal.Copy(rgb, 0, data.Scan0, rgb.Length);
            bitmap.UnlockBits(data);
            return bitmap;
        }

        private static byte Clamp(int value)
        {
            return (byte)Math.Max(0, Math.Min(255, value));
        }
    }
}
