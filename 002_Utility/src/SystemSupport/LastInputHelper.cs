using System;
using System.Runtime.InteropServices;

namespace Utility.SystemSupport
{
    /// <summary>
    /// How long the user has not touched keyboard or mouse (Windows GetLastInputInfo).
    /// </summary>
    public static class LastInputHelper
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// Milliseconds since the last input.
        /// </summary>
        public static long GetIdleTick()
        {
            var info = new LASTINPUTINFO();
            info.cbSize = (uint)Marshal.SizeOf(info);
            if (!GetLastInputInfo(ref info))
                return 0;
            return unchecked((uint)Environment.TickCount - info.dwTime);
        }
    }
}
