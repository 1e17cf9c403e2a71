using System;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32.SafeHandles;

namespace Velrifen.TeacherSimple.Whiteboard.MyUtility
{
    /// <summary>
    /// Turns a GDI+ bitmap into a WPF cursor whose hot spot is the bitmap's centre.
    /// </summary>
    public class BitmapCursor
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct IconInfo
        {
            public bool fIcon;
            public int xHotspot;
            public int yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        [DllImport("user32.dll")]
        private static extern bool GetIconInfo(IntPtr hIcon, ref IconInfo pIconInfo);

        [DllImport("user32.dll")]
        private static extern IntPtr CreateIconIndirect(ref IconInfo icon);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public static Cursor CreateBmpCursor(System.Drawing.Bitmap bm)
        {
            IntPtr hIcon = bm.GetHicon();
            IconInfo info = new IconInfo();
            GetIconInfo(hIcon, ref info);
            info.fIcon = false;
            info.xHotspot = bm.Width / 2;
            info.yHotspot = bm.Height / 2;
            IntPtr hCursor = CreateIconIndirect(ref info);
            DeleteObject(info.hbmMask);
            DeleteObject(info.hbmColor);
            DestroyIcon(hIcon);
            return CursorInteropHelper.Create(new SafeFileHandle(hCursor, true));
        }
    }
}
