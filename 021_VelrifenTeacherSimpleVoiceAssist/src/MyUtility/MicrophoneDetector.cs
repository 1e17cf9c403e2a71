using System;
using System.Collections.Generic;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using Velrifen.TeacherSimple.Infrastructure.Option;

namespace Velrifen.TeacherSimple.VoiceAssistant.MyUtility
{
    /// <summary>
    /// Captures a microphone, converts it to 16 kHz 16-bit mono PCM and reports on the capture
    /// thread: the peak level of each captured block in dB (-96..0) through OnCurrentVolume, and
    /// each voice segment through OnDetectVoice. A segment starts at the first block louder than
    /// DetectVolume (dB; starts at VoiceAssistantOption.SilenceThreshold) and ends after
    /// SilenceMilliseconds of quieter blocks, which it includes.
    /// </summary>
    public class MicrophoneDetector
    {
        private const int SampleRate = 16000;
        private const int SilenceMilliseconds = 800;
        private const float MinVolume = -96;

        private readonly IDetectVoice detectVoice;
        private readonly object locker = new object();
        private WasapiCapture capture;
        private BufferedWaveProvider buffer;
        private IWaveProvider pcm;
        private byte[] readBuffer = new byte[SampleRate * 2];
        private List<byte[]> segment;
        private int silentBytes;

        public MicrophoneDetector(IDetectVoice detectVoice)
        {
            this.detectVoice = detectVoice;
            DetectVolume = OptionMgr.Instance.GetSettings<VoiceAssistantOption>().SilenceThreshold;
        }

        public float DetectVolume { get; set; }

        public void Start(MMDevice device)
        {
            Stop();
            lock (locker)
            {
                capture = new WasapiCapture(device);
                buffer = new BufferedWaveProvider(capture.WaveFormat) { ReadFully = false, DiscardOnBufferOverflow = true };
                ISampleProvider samples = buffer.ToSampleProvider();
                if (samples.WaveFormat.Channels > 1)
                {
                    samples = new MultiplexingSampleProvider(new[] { samples }, 1);
                }
                if (samples.WaveFormat.SampleRate != SampleRate)
                {
                    samples = new WdlResamplingSampleProvider(samples, SampleRate);
                }
                pcm = samples.ToWaveProvider16();
                segment = null;
                capture.DataAvailable += Capture_DataAvailable;
                capture.StartRecording();
            }
        }

        public void Stop()
        {
            WasapiCapture stopping;
            lock (locker)
            {
                stopping = capture;
                capture = null;
                segment = null;
            }
            // Dispose waits for the capture thread, so it runs outside the lock that thread takes.
            if (stopping != null)
            {
                stopping.DataAvailable -= Capture_DataAvailable;
                stopping.StopRecording();
                stopping.Dispose();
            }
        }

        private void Capture_DataAvailable(object sender, WaveInEventArgs e)
        {
            List<byte[]> finished = null;
            float volume = MinVolume;
            lock (locker)
            {
                if (capture == null || sender != capture)
                    return;
                buffer.AddSamples(e.Buffer, 0, e.BytesRecorded);
                int read;
                while ((read = pcm.Read(readBuffer, 0, readBuffer.Length)) > 0)
                {
                    byte[] block = new byte[read];
                    Buffer.BlockCopy(readBuffer, 0, block, 0, read);
                    float blockVolume = PeakDb(block);
                    volume = Math.Max(volume, blockVolume);

                    if (blockVolume > DetectVolume)
                    {
                        if (segment == null)
                            segment = new List<byte[]>();
                        segment.Add(block);
                        silentBytes = 0;
                    }
                    else if (segment != null)
                    {
                        segment.Add(block);
                        silentBytes += read;
                        if (silentBytes >= SampleRate * 2 * SilenceMilliseconds / 1000)
                        {
                            finished = segment;
                            segment = null;
                        }
                    }
                }
            }

            detectVoice.OnCurrentVolume(volume);
            if (finished != null)
                detectVoice.OnDetectVoice(finished);
        }

        private static float PeakDb(byte[] block)
        {
            int peak = 0;
            for (int i = 0; i + 1 < block.Length; i += 2)
            {
                int sample = Math.Abs((int)BitConverter.ToInt16(block, i));
                if (sample > peak)
                    peak = sample;
            }
            if (peak == 0)
                return MinVolume;
            return Math.Max(MinVolume, (float)(20 * Math.Log10(peak / 32768.0)));
        }
    }
}
