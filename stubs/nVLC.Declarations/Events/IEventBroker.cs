// Stand-in for nVLC's Declarations.Events.IEventBroker (player events) and IMediaEvents (media events).
using System;

namespace Declarations.Events
{
    public interface IEventBroker
    {
        event EventHandler<MediaPlayerPositionChanged> PlayerPositionChanged;

        event EventHandler<MediaPlayerTimeChanged> TimeChanged;

        event EventHandler MediaEnded;

        event EventHandler PlayerStopped;
    }

    public interface IMediaEvents
    {
        event EventHandler<MediaDurationChange> DurationChanged;

        event EventHandler<MediaStateChange> StateChanged;
    }
}
