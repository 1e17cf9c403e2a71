using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BaiduSpeechServer;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.VoiceAssistant.Services;
using Xunit;

namespace VoiceAssistant.Tests
{
    /// <summary>
    /// The recognition pool, pointed at 127.0.0.1 through SpeechServiceOption in setting.ini.
    /// </summary>
    public class SpeechRecognitionHttpPoolTests : IDisposable
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        private readonly BlockingCollection<string> events = new BlockingCollection<string>();
        private readonly SpeechRecognitionHttpPool pool = new SpeechRecognitionHttpPool("REG-CODE");

        public SpeechRecognitionHttpPoolTests()
        {
            pool.ConnectedEvent += (s, e) => events.Add("connected");
            pool.DisconnectedEvent += (s, e) => events.Add("disconnected");
            pool.RecognizeEvent += (s, e) => events.Add("text:" + s);
        }

        public void Dispose()
        {
            pool.Stop();
        }

        private static void PointAt(string prefix, string apiKey, string secretKey)
        {
            OptionMgr.Instance.SaveSettings(new SpeechServiceOption
            {
                TokenUrl = prefix + "oauth/2.0/token",
                RecognitionUrl = prefix + "server_api",
                ApiKey = apiKey,
                SecretKey = secretKey,
            });
        }

        private string Next()
        {
            string item;
            Assert.True(events.TryTake(out item, Wait), "no event");
            return item;
        }

        [Fact]
        public void Segments_AreSentInOrder_AndTheTextIsRaised()
        {
            using (var service = new FakeSpeechService())
            {
                PointAt(service.Prefix, "key", "secret");
                service.Reply("{\"err_no\":0,\"result\":[\"打开作业，\"]}");
                service.Reply("{\"err_no\":0,\"result\":[\"\",\"王小明\"]}");

                pool.Start();
                Assert.Equal("connected", Next());
                pool.Recognition(new List<byte[]> { new byte[] { 1, 2 }, new byte[] { 3 } });
                pool.Recognition(new List<byte[]> { new byte[] { 4 } });

                Assert.Equal("text:打开作业，", Next());
                Assert.Equal("text:王小明", Next());
                Assert.Equal(new byte[] { 1, 2, 3 }, service.Recognitions[0].Item2);
                Assert.Equal(new byte[] { 4 }, service.Recognitions[1].Item2);
                Assert.Contains("cuid=REG-CODE", service.Recognitions[0].Item1);
                Assert.Contains("token=t1", service.Recognitions[0].Item1);
            }
        }

        [Fact]
        public void FailedRequest_Disconnects_ThenFetchesANewToken()
        {
            using (var service = new FakeSpeechService())
            {
                PointAt(service.Prefix, "key", "secret");
                service.Reply(null);
                service.Reply("{\"err_no\":0,\"result\":[\"评分\"]}");

                pool.Start();
                Assert.Equal("connected", Next());
                pool.Recognition(new List<byte[]> { new byte[] { 1 } });
                Assert.Equal("disconnected", Next());
                Assert.Equal("connected", Next());
                pool.Recognition(new List<byte[]> { new byte[] { 2 } });
                Assert.Equal("text:评分", Next());
                Assert.Contains("token=t2", service.Recognitions[1].Item1);
            }
        }

        [Fact]
        public void RefusedToken_Disconnects()
        {
            var server = new SpeechServer("key", "secret");
            string prefix = Loopback.FreePrefix();
            server.Start(prefix);
            try
            {
                PointAt(prefix, "key", "wrong");
                pool.Start();
                Assert.Equal("disconnected", Next());
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
