using System;
using System.Collections.Generic;
using System.Threading;
using BaiduSpeechServer;

namespace VoiceAssistant.Tests
{
    /// <summary>
    /// A loopback speech service whose recognition replies the test sets, recording what it was sent:
    /// tokens are issued as "t1", "t2", ...; Recognitions holds (query, body) of each recognition call.
    /// </summary>
    internal sealed class FakeSpeechService : IDisposable
    {
        private readonly HttpServer http;
        private readonly Queue<string> replies = new Queue<string>();
        private int tokenCount;

        public FakeSpeechService()
        {
            Prefix = Loopback.FreePrefix();
            http = new HttpServer(Answer);
            http.Start(Prefix);
        }

        public string Prefix { get; private set; }

        public List<Tuple<string, byte[]>> Recognitions { get; } = new List<Tuple<string, byte[]>>();

        /// <summary>Next recognition reply: a JSON body, or null for an HTTP 500.</summary>
        public void Reply(string json)
        {
            lock (replies) replies.Enqueue(json);
        }

        private Tuple<int, string> Answer(HttpRequestData request)
        {
            if (request.Path.EndsWith("/token"))
                return Tuple.Create(200, "{\"access_token\":\"t" + Interlocked.Increment(ref tokenCount) + "\"}");
            lock (Recognitions) Recognitions.Add(Tuple.Create(request.Query, request.Body));
            string json;
            lock (replies) json = replies.Count > 0 ? replies.Dequeue() : "{\"err_no\":3301}";
            return Tuple.Create(json == null ? 500 : 200, json);
        }

        public void Dispose()
        {
            http.Stop();
        }
    }
}
