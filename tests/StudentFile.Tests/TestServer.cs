using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SchoolServer;
using Velrifen.TeacherSimple.Infrastructure.Option;

namespace StudentFile.Tests
{
    /// <summary>
    /// The stand-in school server on a free 127.0.0.1 port, fresh from the shipped sample data, with
    /// NetOption.AdaptHttpUrl in setting.ini pointed at it.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly SchoolWebServer server;

        public TestServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new SchoolWebServer(SchoolData.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-data.json")));
            server.Start("http://127.0.0.1:" + port + "/");
            Url = "http://127.0.0.1:" + port;
            var net = OptionMgr.Instance.GetSettings<NetOption>();
            net.AdaptHttpUrl = Url;
            OptionMgr.Instance.SaveSettings(net);
        }

        public string Url { get; private set; }

        public void Dispose()
        {
            server.Stop();
        }
    }
}
