using Declarations;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Velrifen.TeacherSimple.VideoPlayer.MyUtility
{
    /// <summary>
    /// Draws the frames of an nVLC memory renderer: each I420 frame is turned into BGR32 on the
    /// player's thread and written into a bitmap on the UI thread. With no frame the Background
    /// shows.
    /// </summary>
    public class VideoRender : Border
    {
        private readonly Image image = new Image();
        private WriteableBitmap bitmap;
        private int width;
        private int height;

        public VideoRender()
        {
            image.Stretch = Stretch.Uniform;
            Child = image;
        }

        public void Initialize(IMemoryRendererEx renderer)
        {
            renderer.SetFormatSetupCallback(OnFormatSetup);
            renderer.SetCallback(OnNewFrame);
        }

        /// <summary>
        /// Removes the last frame.
        /// </summary>
        public void Clear()
        {
            image.Source = null;
            bitmap = null;
        }

        private BitmapFormat OnFormatSetup(BitmapFormat format)
        {
            // I420 needs even sizes.
            width = format.Width & ~1;
            height = format.Height & ~1;
            return new BitmapFormat(width, height, ChromaType.I420);
        }

        private void OnNewFrame(PlanarFrame frame)
        {
            int w = width;
            int h = height;
            byte[] y = new byte[w * h];
            byte[] u = new byte[w * h / 4];
            byte[] v = new byte[w * h / 4];
            Marshal.Copy(frame.Planes[0], y, 0, y.Length);
            Marshal.Copy(frame.Planes[1], u, 0, u.Length);
            Marshal.Copy(frame.Planes[2], v, 0, v.Length);

            int[] pixels = new int[w * h];
            for (int row = 0; row < h; row++)
            {
                for (int col = 0; col < w; col++)
                {
                    int c = (row / 2) * (w / 2) + col / 2;
                    int yy = (y[row * w + col] - 16) * 298;
                    int uu = u[c] - 128;
                    int vv = v[c] - 128;
                    int r = Clamp((yy + 409 * vv + 128) >> 8);
                    int g = Clamp((yy - 100 * uu - 208 * vv + 128) >> 8);
                    int b = Clamp((yy + 516 * uu + 128) >> 8);
                    pixels[row * w + col] = (r << 16) | (g << 8) | b;
                }
            }

            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (bitmap == null || bitmap.PixelWidth != w || bitmap.PixelHeight != h)
                {
                    bitmap = new WriteableBitmap(w, h, 96, 96, PixelFormats.Bgr32, null);
                    image.Source = bitmap;
                }
                bitmap.WritePixels(new Int32Rect(0, 0, w, h), pixels, w * 4, 0);
            }));
        }

        private static int Clamp(int value)
        {
            return value < 0 ? 0 : (value > 255 ? 255 : value);
        }
    }
}
