using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Utility.Transfer;
using Xunit;

namespace Utility.Tests
{
    public class TransferTests
    {
        class Observer : ITcpObserver, IUdpObserver
        {
            public readonly BlockingCollection<string> Events = new BlockingCollection<string>();
            public void OnConnected(TcpSession tcpSession) { Events.Add("connected"); }
            public void OnDisconnected(TcpSession tcpSession) { Events.Add("disconnected"); }
            public void OnReceived(TcpSession tcpSession, byte[] buffer) { Events.Add(Encoding.UTF8.GetString(buffer)); }
            public void OnException(Exception exception) { Events.Add("error"); }
            public void OnReceived(IPEndPoint remoteEP, byte[] buffer) { Events.Add(Encoding.UTF8.GetString(buffer)); }
            public string Next()
            {
                string e;
                Assert.True(Events.TryTake(out e, 5000), "no event");
                return e;
            }
        }

        static byte[] Frame(string text)
        {
            return new DefaultPacker().PackSendData(Encoding.UTF8.GetBytes(text));
        }

        [Fact]
        public void TcpServerAndClientExchangeFramesAndReportDisconnect()
        {
            var serverSide = new Observer();
            var server = new TcpServer("127.0.0.1", 0, serverSide, new DefaultResolver(), new DefaultPacker());
            Assert.True(server.Start());
            var clientSide = new Observer();
            var client = new Utility.Transfer.TcpClient("127.0.0.1", server.LocalPort, clientSide, new DefaultResolver(), new DefaultPacker());
            Assert.True(client.Start());
            Assert.Equal("connected", clientSide.Next());
            Assert.Equal("connected", serverSide.Next());

            client.Send(Encoding.UTF8.GetBytes("he"), Encoding.UTF8.GetBytes("llo"));
            Assert.Equal("hello", serverSide.Next());

            server.Stop();
            Assert.Equal("disconnected", serverSide.Next());
            Assert.Equal("disconnected", clientSide.Next());
        }

        class ThrowingObserver : Observer, ITcpObserver
        {
            void ITcpObserver.OnConnected(TcpSession tcpSession) { throw new InvalidOperationException(); }
        }

        [Fact]
        public void ServerClosesASessionWhoseConnectHandlerThrows()
        {
            var serverSide = new ThrowingObserver();
            var server = new TcpServer("127.0.0.1", 0, serverSide, new DefaultResolver(), new DefaultPacker());
            Assert.True(server.Start());
            var clientSide = new Observer();
            var client = new Utility.Transfer.TcpClient("127.0.0.1", server.LocalPort, clientSide, new DefaultResolver(), new DefaultPacker());
            Assert.True(client.Start());
            Assert.Equal("connected", clientSide.Next());
            Assert.Equal("disconnected", serverSide.Next());
            Assert.Equal("disconnected", clientSide.Next());
            server.Stop();
        }

        [Fact]
        public void ServerJoinsSplitFramesAndSplitsJoinedOnes()
        {
            var serverSide = new Observer();
            var server = new TcpServer("127.0.0.1", 0, serverSide, new DefaultResolver(), new DefaultPacker());
            Assert.True(server.Start());
            using (var raw = new System.Net.Sockets.TcpClient())
            {
                raw.NoDelay = true;
                raw.Connect(IPAddress.Loopback, server.LocalPort);
                Assert.Equal("connected", serverSide.Next());
                var stream = raw.GetStream();

                byte[] one = Frame("first");
                stream.Write(one, 0, 2);
                stream.Flush();
                Thread.Sleep(100);
                stream.Write(one, 2, one.Length - 2);
                Assert.Equal("first", serverSide.Next());

                byte[] two = Frame("second"), three = Frame("third");
                var joined = new byte[two.Length + three.Length];
                Buffer.BlockCopy(two, 0, joined, 0, two.Length);
                Buffer.BlockCopy(three, 0, joined, two.Length, three.Length);
                stream.Write(joined, 0, joined.Length);
                Assert.Equal("second", serverSide.Next());
                Assert.Equal("third", serverSide.Next());
            }
            Assert.Equal("disconnected", serverSide.Next());
            server.Stop();
        }

        [Fact]
        public void UdperReceivesDatagrams()
        {
            var observer = new Observer();
            var receiver = new Udper("127.0.0.1", 0, observer);
            Assert.True(receiver.Start());
            var sender = new Udper("127.0.0.1", 0, new Observer());
            Assert.True(sender.Start());
            Assert.True(sender.Send(new IPEndPoint(IPAddress.Loopback, receiver.LocalPort), Encoding.UTF8.GetBytes("ping")));
            Assert.Equal("ping", observer.Next());
            sender.Stop();
            receiver.Stop();
        }
    }
}
