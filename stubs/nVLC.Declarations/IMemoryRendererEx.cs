// Stand-in for nVLC's Declarations.IMemoryRendererEx (the player's custom planar-frame renderer):
// the format callback and the frame callback callers set.
using System;

namespace Declarations
{
    public delegate void NewFrameDataEventHandler(PlanarFrame frame);

    public interface IMemoryRendererEx
    {
        void SetFormatSetupCallback(Func<BitmapFormat, BitmapFormat> setupCallback);

        void SetCallback(NewFrameDataEventHandler callback);
    }
}
