using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SchoolServer;

namespace Adaptor.Tests
{
    /// <summary>
    /// The stand-in school server on a free 127.0.0.1 port, fresh from a data file (the shipped sample by default) for each test.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly SchoolWebServer server;

        public TestServer(string dataFile = "sample-data.json")
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new SchoolWebServer(SchoolData.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dataFile)));
            server.Start("http://127.0.0.1:" + port + "/");
            Url = "http://127.0.0.1:" + port;
        }

        /// <summary>What NetOption.AdaptHttpUrl holds: the base URL without a trailing slash.</summary>
        public string Url { get; private set; }

        public void Dispose()
        {
            server.Stop();
        }
    }
}
