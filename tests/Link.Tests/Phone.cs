using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Link.Infrastructure.Modules;
using Link.Infrastructure.Protocol;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.ServiceLocation;

namespace Link.Tests
{
    /// <summary>
    /// Acts as the phone on 127.0.0.1: 4-byte big-endian length frames over TCP.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        private readonly TcpClient client = new TcpClient();

        public Phone(int port)
        {
            client.Connect(IPAddress.Loopback, port);
            client.ReceiveTimeout = 45000;
        }

        public NetworkStream Stream { get { return client.GetStream(); } }

        public string LocalEndPoint { get { return client.Client.LocalEndPoint.ToString(); } }

        public static byte[] Frame(CommandType type, string json)
        {
            byte[] body = Encoding.UTF8.GetBytes(json ?? "");
            byte[] frame = new byte[5 + body.Length];
            BitConverter.GetBytes(IPAddress.HostToNetworkOrder(body.Length + 1)).CopyTo(frame, 0);
            frame[4] = (byte)type;
            body.CopyTo(frame, 5);
            return frame;
        }

        /// <summary>
        /// Reads one frame's payload, or null at end of stream.
        /// </summary>
        public byte[] ReadFrame()
        {
            byte[] header = ReadExactly(4);
            if (header == null)
            {
                return null;
            }
            return ReadExactly(IPAddress.NetworkToHostOrder(BitConverter.ToInt32(header, 0)));
        }

        private byte[] ReadExactly(int n)
        {
            byte[] buffer = new byte[n];
            int read = 0;
            while (read < n)
            {
                int r;
                try
                {
                    r = Stream.Read(buffer, read, n - read);
                }
                catch (IOException)
                {
                    return null;
                }
                if (r == 0)
                {
                    return null;
                }
                read += r;
            }
            return buffer;
        }

        public void Dispose()
        {
            client.Close();
        }
    }

    /// <summary>
    /// Records what the TCP/UDP layer hands to the kernel (the real kernel needs WPF).
    /// </summary>
    public class RecordingKernel : IAssistantKernelModule
    {
        public readonly BlockingCollection<string> Events = new BlockingCollection<string>();

        public static RecordingKernel Register()
        {
            var kernel = new RecordingKernel();
            var container = new CompositionContainer();
            container.ComposeExportedValue<IAssistantKernelModule>(kernel);
            var locator = new MefServiceLocatorAdapter(container);
            ServiceLocator.SetLocatorProvider(() => locator);
            return kernel;
        }

        public string Next()
        {
            string e;
            return Events.TryTake(out e, 45000) ? e : null;
        }

        public int HttpPort { get { return 0; } }
        public bool IsConnected { get { return false; } }
        public string DeviceName { get { return null; } }
        public void Init(int httpPort) { }
        public bool Start(string pptConvertDir, string photoReceiveDir, short assitantDataType) { return false; }
        public void Stop() { }
        public void SendCmd(string cmd) { }
        public void Disconnect() { }
        public void OnReceiveCameraData(AssistantVideoPackage package) { Events.Add("camera " + package.FrameIndex); }
        public void OnReceiveAudioData(AssistantAudioPackage package) { Events.Add("audio"); }
        public void OnReceiveTcpCmd(string cmd) { Events.Add("tcp " + cmd); }
        public void OnReceiveUdpCmd(string cmd) { Events.Add("udp " + cmd); }
        public void OnConnected() { Events.Add("connected"); }
        public void OnDisconnected() { Events.Add("disconnected"); }
    }
}
