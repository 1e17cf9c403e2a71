using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Link.Infrastructure.Protocol;
using Link.Kernel.Proxys.Assistant;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Link.Tests
{
    /// <summary>
    /// The server is stopped while a test's phone is still open: a phone closing while Stop runs
    /// can deadlock (AssistantServer and TcpServer take their locks in opposite orders).
    /// </summary>
    public class AssistantServerTests
    {
        private const string Info = "{\"Action\":\"AssistantInfo\",\"Data\":{\"DeviceName\":\"phone\",\"Type\":0}}";

        [Fact]
        public void PortExchangeStartsTcpAndUdpServers()
        {
            var kernel = RecordingKernel.Register();
            var server = new AssistantServer(1);
            try
            {
                Assert.True(server.Start());
                Assert.NotEqual(0, server.LocalTcpPort);
                Assert.NotEqual(0, server.LocalUdpPort);
                var phone = new Phone(server.LocalTcpPort);
                Assert.Equal("connected", kernel.Next());
                phone.Dispose();
                Assert.Equal("disconnected", kernel.Next());
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TcpCommandReachesKernelAndReplyReachesPhone()
        {
            var kernel = RecordingKernel.Register();
            var server = new AssistantServer(1);
            server.Start();
            using (var phone = new Phone(server.LocalTcpPort))
            {
                try
                {
                    Assert.Equal("connected", kernel.Next());
                    // a heartbeat, then a command split across two writes
                    phone.Stream.Write(new byte[] { 0, 0, 0, 1, (byte)CommandType.HeartBeat }, 0, 5);
                    byte[] frame = Phone.Frame(CommandType.TcpCmd, Info);
                    phone.Stream.Write(frame, 0, 7);
                    System.Threading.Thread.Sleep(200);
                    phone.Stream.Write(frame, 7, frame.Length - 7);
                    Assert.Equal("tcp " + Info, kernel.Next());

                    Assert.True(server.SendCmd("{\"Action\":\"Disconnect\"}"));
                    byte[] reply = phone.ReadFrame();
                    Assert.Equal((byte)CommandType.TcpCmd, reply[0]);
                    Assert.Equal("{\"Action\":\"Disconnect\"}", Encoding.UTF8.GetString(reply, 1, reply.Length - 1));
                }
                finally
                {
                    server.Stop();
                }
            }
        }

        [Fact]
        public void SecondPhoneIsRefusedAndFirstStaysConnected()
        {
            var kernel = RecordingKernel.Register();
            var server = new AssistantServer(1);
            server.Start();
            using (var first = new Phone(server.LocalTcpPort))
            {
                try
                {
                    Assert.Equal("connected", kernel.Next());
                    using (var second = new Phone(server.LocalTcpPort))
                    {
                        Assert.Null(second.ReadFrame());
                    }
                    Assert.Equal(first.LocalEndPoint, server.ConnectedSession);
                    byte[] frame = Phone.Frame(CommandType.TcpCmd, Info);
                    first.Stream.Write(frame, 0, frame.Length);
                    Assert.Equal("tcp " + Info, kernel.Next());
                }
                finally
                {
                    server.Stop();
                }
            }
        }

        [Fact]
        public void SilentPhoneGetsHeartbeatsAndIsDropped()
        {
            var kernel = RecordingKernel.Register();
            var server = new AssistantServer(1);
            server.Start();
            using (var phone = new Phone(server.LocalTcpPort))
            {
                try
                {
                    Assert.Equal("connected", kernel.Next());
                    DateTime connected = DateTime.Now;
                    Assert.Equal(new byte[] { (byte)CommandType.HeartBeat }, phone.ReadFrame());
                    // the PC's own heartbeats do not keep a silent phone alive
                    while (phone.ReadFrame() != null)
                    {
                    }
                    Assert.InRange((DateTime.Now - connected).TotalSeconds, 29, 45);
                    Assert.Equal("disconnected", kernel.Next());
                    Assert.True(string.IsNullOrEmpty(server.ConnectedSession));
                }
                finally
                {
                    server.Stop();
                }
            }
        }

        [Fact]
        public void UdpCommandIsTakenOnlyWithTheStartedDataType()
        {
            var kernel = RecordingKernel.Register();
            var server = new AssistantServer(7);
            server.Start();
            try
            {
                using (var udp = new UdpClient())
                {
                    var ep = new IPEndPoint(IPAddress.Loopback, server.LocalUdpPort);
                    byte[] wrong = Datagram(8, "{\"Action\":\"Wrong\"}");
                    byte[] right = Datagram(7, Info);
                    udp.Send(wrong, wrong.Length, ep);
                    udp.Send(right, right.Length, ep);
                    Assert.Equal("udp " + Info, kernel.Next());
                    System.Threading.Thread.Sleep(300);
                    Assert.Equal(0, kernel.Events.Count);
                }
            }
            finally
            {
                server.Stop();
            }
        }

        private static byte[] Datagram(short dataType, string json)
        {
            byte[] body = Encoding.UTF8.GetBytes(json);
            byte[] d = new byte[3 + body.Length];
            BitConverter.GetBytes(IPAddress.HostToNetworkOrder(dataType)).CopyTo(d, 0);
            d[2] = (byte)CommandType.TcpCmd;
            body.CopyTo(d, 3);
            return d;
        }
    }
}
