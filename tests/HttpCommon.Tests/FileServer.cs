using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace HttpCommon.Tests
{
    /// <summary>
    /// Loopback file server for the tests: serves byte arrays by path, answers "Range: bytes=N-" with 206,
    /// gives 404 for unknown paths and records each request's path and Range header.
    /// </summary>
    public sealed class FileServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
        public string Prefix { get; private set; }
        /// <summary>Bytes written per chunk and pause after each chunk (to slow a download down).</summary>
        public int ChunkSize = 1 << 20;
        public int ChunkDelayMs;

        public FileServer()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Prefix = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Prefix);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
            }
        }

        private void Answer(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                string range = ctx.Request.Headers["Range"];
                Requests.Enqueue(path + "|" + range);
                byte[] data;
                lock (Files)
                {
                    Files.TryGetValue(path, out data);
                }
                if (data == null)
                {
                    ctx.Response.StatusCode = 404;
                    ctx.Response.Close();
                    return;
                }
                long from = 0;
                if (range != null && range.StartsWith("bytes=") && range.EndsWith("-"))
                {
                    from = long.Parse(range.Substring(6, range.Length - 7));
                    ctx.Response.StatusCode = 206;
                    ctx.Response.AddHeader("Content-Range", "bytes " + from + "-" + (data.Length - 1) + "/" + data.Length);
                }
                ctx.Response.ContentLength64 = data.Length - from;
                for (long pos = from; pos < data.Length; pos += ChunkSize)
                {
                    ctx.Response.OutputStream.Write(data, (int)pos, (int)Math.Min(ChunkSize, data.Length - pos));
                    ctx.Response.OutputStream.Flush();
                    if (ChunkDelayMs > 0) Thread.Sleep(ChunkDelayMs);
                }
                ctx.Response.Close();
            }
            catch
            {
                try { ctx.Response.Abort(); } catch { }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
