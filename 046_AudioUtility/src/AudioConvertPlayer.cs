/*
 * Plays one audio file at a time on the default wave-out device, through NAudio. Load opens the
 * argument's file and converts it to float samples (WAV, MP3, AIFF, and whatever Media Foundation
 * decodes), stopping what played before. Play starts it at the given volume and tells the
 * argument the total length, then the position every 100 ms. Stop, a new Load or the end of the
 * file stop the device, release the file and tell the argument it stopped.
 */
using System;
using System.Threading;
using NAudio.Wave;

namespace AudioUtility
{
    /// <summary>
    /// 音频播放器
    /// </summary>
    public class AudioConvertPlayer
    {
        private readonly object locker = new object();
        private AudioFileReader reader;
        private WaveOutEvent output;
        private Timer progressTimer;

        /// <summary>
        /// 最后一次载入的音频参数
        /// </summary>
        public IAudioArg LastAudioArg { get; private set; }

        /// <summary>
        /// 是否正在播放
        /// </summary>
        public bool Started { get; private set; }

        /// <summary>
        /// 载入音频，正在播放的音频先停止
        /// </summary>
        public void Load(IAudioArg audioArg)
        {
            Stop();
            lock (locker)
            {
                LastAudioArg = audioArg;
                reader = new AudioFileReader(audioArg.FileFullName);
            }
        }

        /// <summary>
        /// 播放已载入的音频
        /// </summary>
        /// <param name="volume">音量 0~1</param>
        public void Play(float volume = 1f)
        {
            IAudioArg audioArg;
            TimeSpan totalTime;
            lock (locker)
            {
                if (reader == null || Started)
                {
                    return;
                }
                reader.Volume = volume;
                output = new WaveOutEvent();
                output.PlaybackStopped += Output_PlaybackStopped;
                output.Init(reader);
                output.Play();
                Started = true;
                audioArg = LastAudioArg;
                totalTime = reader.TotalTime;
                progressTimer = new Timer(OnProgress, null, 100, 100);
            }
            audioArg.OnStarted(totalTime);
        }

        /// <summary>
        /// 停止播放并释放文件
        /// </summary>
        public void Stop()
        {
            IAudioArg stopped = null;
            lock (locker)
            {
                if (progressTimer != null)
                {
                    progressTimer.Dispose();
                    progressTimer = null;
                }
                if (output != null)
                {
                    output.PlaybackStopped -= Output_PlaybackStopped;
                    output.Dispose();
                    output = null;
                }
                if (reader != null)
                {
                    reader.Dispose();
                    reader = null;
                }
                if (Started)
                {
                    Started = false;
                    stopped = LastAudioArg;
                }
            }
            if (stopped != null)
            {
                stopped.OnStoped();
            }
        }

        private void OnProgress(object state)
        {
            IAudioArg audioArg;
            TimeSpan currentTime;
            lock (locker)
            {
                if (!Started)
                {
                    return;
                }
                audioArg = LastAudioArg;
                currentTime = reader.CurrentTime;
            }
            audioArg.OnPlaying(currentTime);
        }

        private void Output_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            // The end of the file or a device error; a device already replaced is ignored.
            lock (locker)
            {
                if (sender != output)
                {
                    return;
                }
            }
            Stop();
        }
    }
}
