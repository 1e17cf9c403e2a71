// Stand-in for nVLC's Declarations.IMediaPlayerFactory (makes players and media over libvlc).
namespace Declarations
{
    public interface IMediaPlayerFactory
    {
        T CreatePlayer<T>();

        T CreateMedia<T>(string input);
    }
}
