// Stand-in for nVLC's Declarations.Players.IVideoPlayer (a libvlc player with a custom renderer).
using Declarations.Events;
using Declarations.Media;

namespace Declarations.Players
{
    public interface IVideoPlayer
    {
        IEventBroker Events { get; }

        IMemoryRendererEx CustomRendererEx { get; }

        float Position { get; set; }

        void Open(IMedia media);

        void Play();

        void Pause();

        void Stop();
    }
}
