// Stand-in for nVLC's Declarations.IMediaPlayerFactory (makes players and media over libvlc).
using System;

namespace Declarations
{
    public interface IMediaPlayerFactory : IDisposable
    {
        T CreatePlayer<T>();

        T CreateMedia<T>(string input);
    }
}
