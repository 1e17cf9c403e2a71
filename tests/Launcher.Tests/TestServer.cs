using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SchoolServer;
using Velrifen.TeacherSimple.Infrastructure.Option;

namespace Launcher.Tests
{
    /// <summary>
    /// The stand-in school server on a free 127.0.0.1 port, fresh from the shipped sample data,
    /// with setting.ini beside the tests pointing NetOption.AdaptHttpUrl at it.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly SchoolWebServer server;

        public TestServer()
        {
            Url = "http://127.0.0.1:" + FreePort();
            server = new SchoolWebServer(SchoolData.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-data.json")));
            server.Start(Url + "/");
            UseUrl(Url);
        }

        public string Url { get; private set; }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static void UseUrl(string url)
        {
            var net = OptionMgr.Instance.GetSettings<NetOption>();
            net.AdaptHttpUrl = url;
            OptionMgr.Instance.SaveSettings(net);
        }

        public void Dispose()
        {
            server.Stop();
        }
    }
}
