// Stand-in for nVLC's Declarations.Media.IMedia and IMediaFromFile (a media item the player opens).
using Declarations.Events;

namespace Declarations.Media
{
    public interface IMedia
    {
        IMediaEvents Events { get; }

        void Parse(bool aSync);
    }

    public interface IMediaFromFile : IMedia
    {
    }
}
