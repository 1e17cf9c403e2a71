// Stand-in for nVLC's Declarations.Events argument classes: the values the player and media report.
using System;

namespace Declarations.Events
{
    public class MediaPlayerTimeChanged : EventArgs
    {
        public MediaPlayerTimeChanged(long newTime)
        {
            NewTime = newTime;
        }

        // milliseconds
        public long NewTime { get; private set; }
    }

    public class MediaPlayerPositionChanged : EventArgs
    {
        public MediaPlayerPositionChanged(float newPosition)
        {
            NewPosition = newPosition;
        }

        // 0..1
        public float NewPosition { get; private set; }
    }

    public class MediaDurationChange : EventArgs
    {
        public MediaDurationChange(long newDuration)
        {
            NewDuration = newDuration;
        }

        // milliseconds
        public long NewDuration { get; private set; }
    }

    public class MediaStateChange : EventArgs
    {
    }
}
