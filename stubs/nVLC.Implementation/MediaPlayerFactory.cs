// Plain stand-in for nVLC's Implementation.MediaPlayerFactory (players and media over libvlc).
// There is no libvlc behind it: players and media hold what callers set and raise no event by
// themselves, and no frame reaches the renderer callbacks.
using System;
using Declarations;
using Declarations.Events;
using Declarations.Media;
using Declarations.Players;

namespace Implementation
{
    public class MediaPlayerFactory : IMediaPlayerFactory
    {
        public MediaPlayerFactory(bool disableAudio, bool enableDebug)
        {
        }

        public T CreatePlayer<T>()
        {
            return (T)(object)new VideoPlayer();
        }

        public T CreateMedia<T>(string input)
        {
            return (T)(object)new MediaFromFile(input);
        }

        public void Dispose()
        {
        }
    }

    internal class VideoPlayer : IVideoPlayer, IEventBroker
    {
        private readonly MemoryRendererEx customRendererEx = new MemoryRendererEx();

        public IEventBroker Events
        {
            get { return this; }
        }

        public IMemoryRendererEx CustomRendererEx
        {
            get { return customRendererEx; }
        }

        public float Position { get; set; }

        public IMedia Media { get; private set; }

        public void Open(IMedia media)
        {
            Media = media;
        }

        public void Play()
        {
        }

        public void Pause()
        {
        }

        public void Stop()
        {
        }

        public void Dispose()
        {
        }

        public event EventHandler<MediaPlayerPositionChanged> PlayerPositionChanged;

        public event EventHandler<MediaPlayerTimeChanged> TimeChanged;

        public event EventHandler MediaEnded;

        public event EventHandler PlayerStopped;
    }

    internal class MediaFromFile : IMediaFromFile, IMediaEvents
    {
        public MediaFromFile(string input)
        {
            Input = input;
        }

        public string Input { get; private set; }

        public IMediaEvents Events
        {
            get { return this; }
        }

        public void Parse(bool aSync)
        {
        }

        public void Dispose()
        {
        }

        public event EventHandler<MediaDurationChange> DurationChanged;

        public event EventHandler<MediaStateChange> StateChanged;
    }

    internal class MemoryRendererEx : IMemoryRendererEx
    {
        public Func<BitmapFormat, BitmapFormat> FormatSetupCallback { get; private set; }

        public NewFrameDataEventHandler Callback { get; private set; }

        public void SetFormatSetupCallback(Func<BitmapFormat, BitmapFormat> setupCallback)
        {
            FormatSetupCallback = setupCallback;
        }

        public void SetCallback(NewFrameDataEventHandler callback)
        {
            Callback = callback;
        }
    }
}
