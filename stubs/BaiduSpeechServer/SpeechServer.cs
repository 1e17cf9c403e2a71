// Stand-in for the online speech service that 021's BaiduSpeechAdaptor calls (a cloud service). It
// has no recognizer, so it never returns recognized text. It answers:
//   POST .../oauth/2.0/token?grant_type=client_credentials&client_id=..&client_secret=..
//     the credentials it was given -> 200 {"access_token":"<new token>","expires_in":2592000};
//     anything else -> 401 {"error":"invalid_client",...} (OAuth 2 client-credentials error).
//   POST .../server_api?cuid=..&token=..  with a raw audio/pcm body
//     unknown token -> {"err_no":3302,"err_msg":"authentication failed."};
//     no cuid, another content type or an empty body -> {"err_no":3300,"err_msg":"param error."};
//     otherwise -> {"err_no":3301,"err_msg":"speech quality error."} (no result: nothing recognized).
//   Anything else -> 404.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace BaiduSpeechServer
{
    public class SpeechServer
    {
        private readonly string apiKey;
        private readonly string secretKey;
        private readonly HashSet<string> tokens = new HashSet<string>();
        private readonly HttpServer http;

        public SpeechServer(string apiKey, string secretKey)
        {
            this.apiKey = apiKey;
            this.secretKey = secretKey;
            http = new HttpServer(Answer);
        }

        /// <summary>Listens on the prefix, e.g. "http://127.0.0.1:8080/".</summary>
        public void Start(string prefix)
        {
            http.Start(prefix);
        }

        public void Stop()
        {
            http.Stop();
        }

        private Tuple<int, string> Answer(HttpRequestData request)
        {
            string path = request.Path.TrimEnd('/');
            if (request.Method == "POST" && path.EndsWith("/oauth/2.0/token", StringComparison.OrdinalIgnoreCase))
                return Token(request);
            if (request.Method == "POST" && path.EndsWith("/server_api", StringComparison.OrdinalIgnoreCase))
                return Tuple.Create(200, Recognize(request).ToString(Newtonsoft.Json.Formatting.None));
            return Tuple.Create(404, (string)null);
        }

        private Tuple<int, string> Token(HttpRequestData request)
        {
            var query = request.QueryString;
            if (query["grant_type"] != "client_credentials" || query["client_id"] != apiKey || query["client_secret"] != secretKey)
            {
                var error = new JObject { ["error"] = "invalid_client", ["error_description"] = "unknown client id" };
                return Tuple.Create(401, error.ToString(Newtonsoft.Json.Formatting.None));
            }
            string token = Guid.NewGuid().ToString("N");
            lock (tokens)
            {
                tokens.Add(token);
            }
            var reply = new JObject { ["access_token"] = token, ["expires_in"] = 2592000 };
            return Tuple.Create(200, reply.ToString(Newtonsoft.Json.Formatting.None));
        }

        private JObject Recognize(HttpRequestData request)
        {
            var query = request.QueryString;
            bool known;
            lock (tokens)
            {
                known = query["token"] != null && tokens.Contains(query["token"]);
            }
            if (!known)
                return Error(3302, "authentication failed.");
            string contentType = request.ContentType ?? string.Empty;
            if (string.IsNullOrEmpty(query["cuid"]) || !contentType.StartsWith("audio/pcm", StringComparison.OrdinalIgnoreCase) || request.Body.Length == 0)
                return Error(3300, "param error.");
            return Error(3301, "speech quality error.");
        }

        private static JObject Error(int errNo, string errMsg)
        {
            return new JObject { ["err_no"] = errNo, ["err_msg"] = errMsg };
        }
    }
}
