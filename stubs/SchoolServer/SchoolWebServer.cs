// Stand-in for the school web server that 005's adaptors call: the HTTP side. It takes
// POST .../api/{Controller}/{action} with a form-encoded body and replies {code,msg,data,nums} as JSON,
// and answers GET of a file under the data's FilesDir (homework, portraits, lesson files).
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;

namespace SchoolServer
{
    public class SchoolWebServer
    {
        private readonly SchoolData data;
        private HttpListener listener;

        public SchoolWebServer(SchoolData data)
        {
            this.data = data;
        }

        /// <summary>Listens on the prefix, e.g. "http://127.0.0.1:8080/".</summary>
        public void Start(string prefix)
        {
            listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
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
                if (ctx.Request.HttpMethod == "GET")
                {
                    string file = Path.Combine(data.FilesDir, Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/'));
                    if (!File.Exists(file))
                    {
                        ctx.Response.StatusCode = 404;
                        return;
                    }
                    byte[] content = File.ReadAllBytes(file);
                    ctx.Response.ContentType = "application/octet-stream";
                    ctx.Response.ContentLength64 = content.Length;
                    ctx.Response.OutputStream.Write(content, 0, content.Length);
                    return;
                }
                string[] parts = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
                int i = Array.FindLastIndex(parts, p => p.Equals("api", StringComparison.OrdinalIgnoreCase));
                if (ctx.Request.HttpMethod != "POST" || i < 0 || i + 3 != parts.Length)
                {
                    ctx.Response.StatusCode = 404;
                    return;
                }
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                NameValueCollection form = HttpUtility.ParseQueryString(body, Encoding.UTF8);
                Reply reply;
                try
                {
                    reply = data.Handle(parts[i + 1], parts[i + 2], form, ctx.Request.Url.GetLeftPart(UriPartial.Authority));
                }
                catch (Exception ex)
                {
                    reply = new Reply("500", ex.Message, null);
                }
                var json = new JObject { ["code"] = reply.Code, ["msg"] = reply.Msg, ["data"] = reply.Data, ["nums"] = reply.Nums };
                byte[] bytes = Encoding.UTF8.GetBytes(json.ToString(Newtonsoft.Json.Formatting.None));
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
            }
            finally
            {
                try { ctx.Response.Close(); } catch { }
            }
        }
    }

    public class Reply
    {
        public Reply(string code, string msg, JToken data, string nums = null)
        {
            Code = code;
            Msg = msg;
            Data = data;
            Nums = nums;
        }

        public string Code { get; private set; }
        public string Msg { get; private set; }
        public JToken Data { get; private set; }
        public string Nums { get; private set; }
    }
}
