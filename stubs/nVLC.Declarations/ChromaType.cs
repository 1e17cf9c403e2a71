// Stand-in for nVLC's Declarations.ChromaType: the pixel layouts callers name.
namespace Declarations
{
    public enum ChromaType
    {
        I420
    }
}
