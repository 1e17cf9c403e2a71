using System.Net;
using System.Net.Sockets;

namespace VoiceAssistant.Tests
{
    internal static class Loopback
    {
        /// <summary>"http://127.0.0.1:{free port}/".</summary>
        public static string FreePrefix()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }
    }
}
