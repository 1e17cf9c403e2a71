// Stand-in for nVLC's Declarations.Players.IVideoPlayer (a libvlc player with a custom renderer).
using System;
using Declarations.Events;
using Declarations.Media;

namespace Declarations.Players
{
    public interface IVideoPlayer : IDisposable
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
