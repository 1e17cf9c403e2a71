// Stand-in for nVLC's Declarations.PlanarFrame: the plane pointers of one decoded frame.
using System;

namespace Declarations
{
    public class PlanarFrame
    {
        public PlanarFrame(IntPtr[] planes)
        {
            Planes = planes;
        }

        public IntPtr[] Planes { get; private set; }
    }
}
