using System;
using System.Collections.Generic;
using System.IO;
using AudioUtility;
using NAudio.Wave;
using Xunit;

namespace ResourceBrowser.Tests
{
    // Playback needs winmm.dll, which Mono lacks; these cover what runs before the device.
    public class AudioConvertPlayerTests
    {
        class Arg : IAudioArg
        {
            public List<string> Calls = new List<string>();
            public string FileFullName { get; set; }
            public void OnStarted(TimeSpan totalTime) { Calls.Add("started"); }
            public void OnPlaying(TimeSpan currentTime) { Calls.Add("playing"); }
            public void OnStoped() { Calls.Add("stopped"); }
        }

        static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
        }

        [Fact]
        public void Load_OpensWavAsLastArgument_StopBeforePlayTellsNothing()
        {
            var path = TempFile();
            using (var writer = new WaveFileWriter(path, new WaveFormat(8000, 16, 1)))
            {
                writer.Write(new byte[16000], 0, 16000);
            }
            var first = new Arg { FileFullName = path };
            var second = new Arg { FileFullName = path };
            var player = new AudioConvertPlayer();

            player.Load(first);
            player.Load(second);
            player.Stop();

            Assert.Same(second, player.LastAudioArg);
            Assert.False(player.Started);
            Assert.Empty(first.Calls);
            Assert.Empty(second.Calls);
            File.Delete(path);
        }

        [Fact]
        public void Load_FileThatIsNotAudio_Throws()
        {
            var path = TempFile();
            File.WriteAllText(path, "<html>not found</html>");
            var player = new AudioConvertPlayer();

            Assert.Throws<FormatException>(() => player.Load(new Arg { FileFullName = path }));
            File.Delete(path);
        }
    }
}
