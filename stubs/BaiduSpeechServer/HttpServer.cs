// Stand-in for the online speech service that 021's BaiduSpeechAdaptor calls: its HTTP side. A small
// HTTP/1.1 server on a TcpListener, one request per connection. (HttpListener is not used: under Mono
// it refuses a POST that carries no Content-Length with 411, and the adaptor's token POST has no body.)
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace BaiduSpeechServer
{
    public class HttpRequestData
    {
        public string Method { get; set; }
        public string Path { get; set; }
        public string Query { get; set; }
        public NameValueCollection QueryString { get; set; }
        public string ContentType { get; set; }
        public byte[] Body { get; set; }
    }

    public class HttpServer
    {
        private readonly Func<HttpRequestData, Tuple<int, string>> answer;
        private TcpListener listener;

        /// <summary>The answer gives the status code and the JSON body (null for none).</summary>
        public HttpServer(Func<HttpRequestData, Tuple<int, string>> answer)
        {
            this.answer = answer;
        }

        /// <summary>Listens on the prefix, e.g. "http://127.0.0.1:8080/" ("localhost" = loopback).</summary>
        public void Start(string prefix)
        {
            Uri uri = new Uri(prefix);
            IPAddress address = uri.Host == "localhost" ? IPAddress.Loopback : IPAddress.Parse(uri.Host);
            listener = new TcpListener(address, uri.Port);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(client));
            }
        }

        private void Answer(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    string[] lines = ReadHead(stream).Split(new[] { "\r\n" }, StringSplitOptions.None);
                    string[] start = lines[0].Split(' ');
                    var request = new HttpRequestData { Method = start[0] };
                    string target = start[1];
                    int q = target.IndexOf('?');
                    request.Path = q < 0 ? target : target.Substring(0, q);
                    request.Query = q < 0 ? string.Empty : target.Substring(q);
                    request.QueryString = HttpUtility.ParseQueryString(request.Query, Encoding.UTF8);
                    int length = 0;
                    bool expectContinue = false;
                    for (int i = 1; i < lines.Length; i++)
                    {
                        int colon = lines[i].IndexOf(':');
                        if (colon <= 0)
                            continue;
                        string name = lines[i].Substring(0, colon).Trim().ToLowerInvariant();
                        string value = lines[i].Substring(colon + 1).Trim();
                        if (name == "content-length") length = int.Parse(value);
                        else if (name == "content-type") request.ContentType = value;
                        else if (name == "expect") expectContinue = value.Equals("100-continue", StringComparison.OrdinalIgnoreCase);
                    }
                    if (expectContinue)
                        Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                    request.Body = new byte[length];
                    int read = 0;
                    while (read < length)
                    {
                        int n = stream.Read(request.Body, read, length - read);
                        if (n <= 0) throw new IOException("connection closed");
                        read += n;
                    }

                    Tuple<int, string> reply = answer(request);
                    byte[] body = Encoding.UTF8.GetBytes(reply.Item2 ?? string.Empty);
                    Write(stream, string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                        reply.Item1, ((HttpStatusCode)reply.Item1).ToString(), body.Length));
                    stream.Write(body, 0, body.Length);
                }
            }
            catch (Exception)
            {
            }
        }

        private static string ReadHead(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0) throw new IOException("connection closed");
                head.Append((char)b);
            }
            return head.ToString(0, head.Length - 4);
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
