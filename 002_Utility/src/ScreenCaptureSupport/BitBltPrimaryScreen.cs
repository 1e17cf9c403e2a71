using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Utility.ScreenCaptureSupport
{
    /// <summary>
    /// The primary screen as a GDI (BitBlt) capture sees it.
    /// </summary>
    public class BitBltPrimaryScreen
    {
        private const int HORZRES = 8;
        private const int VERTRES = 10;
        private const int DESKTOPVERTRES = 117;
        private const int DESKTOPHORZRES = 118;

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        /// <summary>
        /// Size of the primary screen in pixels: physical true gives the real resolution, untouched by
        /// DPI scaling; false the size this process is shown.
        /// </summary>
        public Size GetScreenSize(bool physical)
        {
            IntPtr hdc = GetDC(IntPtr.Zero);
            try
            {
                return new Size(GetDeviceCaps(hdc, physical ? DESKTOPHORZRES : HORZRES), GetDeviceCaps(hdc, physical ? DESKTOPVERTRES : VERTRES));
            }
            finally
            {
                ReleaseDC(IntPtr.Zero, hdc);
            }
        }
    }
}
