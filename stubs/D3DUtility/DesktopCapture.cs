// Plain stand-in for D3DUtility.DesktopCapture (Direct3D desktop capture helpers). There is no
// capture behind it: OutPutRect leaves the size as given and HasSSE2Support reports no fast
// capture path (false).
namespace D3DUtility
{
    public static class DesktopCapture
    {
        public static void OutPutRect(ref uint width, ref uint height, int align)
        {
        }

        public static bool HasSSE2Support()
        {
            return false;
        }
    }
}
