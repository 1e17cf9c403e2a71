// Stand-in for nVLC's Declarations.Media.IMedia and IMediaFromFile (a media item the player opens).
using System;
using Declarations.Events;

namespace Declarations.Media
{
    public interface IMedia : IDisposable
    {
        IMediaEvents Events { get; }

        void Parse(bool aSync);
    }

    public interface IMediaFromFile : IMedia
    {
    }
}
