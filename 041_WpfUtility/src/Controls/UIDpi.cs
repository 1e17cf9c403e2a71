using System;

namespace WpfUtility.Controls
{
    /// <summary>
    /// The screen's DPI scale against 96 DPI (1.5 at 144 DPI), read once.
    /// </summary>
    public class UIDpi
    {
        private static readonly Lazy<UIDpi> instance = new Lazy<UIDpi>(() => new UIDpi());

        private UIDpi()
        {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                Scale = g.DpiX / 96.0;
            }
        }

        public static UIDpi Instance
        {
            get { return instance.Value; }
        }

        public double Scale { get; private set; }
    }
}
