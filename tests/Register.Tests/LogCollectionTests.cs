using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using SqliteDBUtility.Dao;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.Register.Models;
using Velrifen.TeacherSimple.Register.Service;
using Xunit;

namespace Register.Tests
{
    /// <summary>
    /// The module's record queue and upload loop. The school server is played by a listener on a
    /// free 127.0.0.1 port that logs each uploadActivatedData call and answers with Reply;
    /// setting.ini beside the tests points NetOption.AdaptHttpUrl at it, and the queue lives in
    /// the Data folder beside the tests.
    /// </summary>
    [Collection("Data folder")]
    public class LogCollectionTests : IDisposable
    {
        private static readonly string dataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentQueue<string> uploads = new ConcurrentQueue<string>();
        private volatile string reply = "500";

        public LogCollectionTests()
        {
            if (Directory.Exists(dataDir))
                Directory.Delete(dataDir, true);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            OptionMgr.Instance.SaveSettings(new NetOption { AdaptHttpUrl = "http://127.0.0.1:" + port });
        }

        public void Dispose()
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
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                var form = HttpUtility.ParseQueryString(body);
                if (ctx.Request.Url.AbsolutePath == "/api/ActivateCode/uploadActivatedData")
                    uploads.Enqueue(form["registerCode"] + "@" + form["activatedTime"]);
                byte[] answer = Encoding.UTF8.GetBytes("{\"code\":\"" + reply + "\",\"msg\":\"\",\"data\":null}");
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
            }
        }

        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100; i++)
            {
                if (condition())
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }

        [Fact]
        public void ActivationRecordsStayQueuedUntilTheServerTakesThem()
        {
            var collection = new LogCollectionImpl(false);
            var queue = new CollectionBaseDao<RegisterLogInfo>(dataDir);
            collection.StartUpload();
            try
            {
                collection.Add(new ApplicationStartInfo { DeviceID = "PC", LocalTime = 5, ServerTime = 5, Version = "1.1.62.50417" });
                collection.Add(new RegisterLogInfo { RegisterCode = "A", ActivatedTime = 100 });
                Assert.True(WaitFor(() => uploads.Count == 1));
                Thread.Sleep(300);
                Assert.Equal("A", queue.GetNext(0).RegisterCode);

                reply = "200";
                collection.Add(new RegisterLogInfo { RegisterCode = "B", ActivatedTime = 200 });
                Assert.True(WaitFor(() => uploads.Count == 3 && queue.GetNext(0) == null));
                Assert.Equal(new[] { "A@100", "A@100", "B@200" }, uploads.ToArray());
                Assert.Equal("PC", new CollectionBaseDao<ApplicationStartInfo>(dataDir).GetNext(0).DeviceID);
            }
            finally
            {
                collection.StopUpload();
            }
        }
    }
}
