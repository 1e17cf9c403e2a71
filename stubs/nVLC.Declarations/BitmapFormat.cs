// Stand-in for nVLC's Declarations.BitmapFormat: the frame size and chroma a renderer asks for.
namespace Declarations
{
    public class BitmapFormat
    {
        public BitmapFormat(int width, int height, ChromaType chroma)
        {
            Width = width;
            Height = height;
            Chroma = chroma;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public ChromaType Chroma { get; private set; }
    }
}
