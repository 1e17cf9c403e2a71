using System;
using System.Net;
using BaiduSpeechServer;
using Velrifen.TeacherSimple.VoiceAssistant.Adaptor;
using Xunit;

namespace VoiceAssistant.Tests
{
    /// <summary>
    /// BaiduSpeechAdaptor against the speech service stand-in on 127.0.0.1.
    /// </summary>
    public class BaiduSpeechAdaptorTests : IDisposable
    {
        private readonly SpeechServer server = new SpeechServer("key", "secret");
        private readonly string prefix = Loopback.FreePrefix();

        public BaiduSpeechAdaptorTests()
        {
            server.Start(prefix);
        }

        public void Dispose()
        {
            server.Stop();
        }

        [Fact]
        public void TokenThenRecognition()
        {
            var adaptor = new BaiduSpeechAdaptor();
            var token = adaptor.GetToken(prefix + "oauth/2.0/token?grant_type=client_credentials&client_id=key&client_secret=secret");
            Assert.False(string.IsNullOrEmpty(token.access_token));

            // The stand-in has no recognizer: a valid request comes back without a result.
            string[] result = adaptor.Recognition(prefix + "server_api?dev_pid=1537&cuid=code&token=" + token.access_token, new byte[3200]);
            Assert.Null(result);
        }

        [Fact]
        public void RefusedCredentials_ThrowWebException()
        {
            var adaptor = new BaiduSpeechAdaptor();
            var ex = Assert.Throws<WebException>(() => adaptor.GetToken(prefix + "oauth/2.0/token?grant_type=client_credentials&client_id=key&client_secret=wrong"));
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)ex.Response).StatusCode);
        }
    }
}
