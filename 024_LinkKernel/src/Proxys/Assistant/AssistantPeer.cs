/*
 * Listens for UDP datagrams on an OS-chosen port and passes text commands whose header matches the
 * configured data type to the kernel module. A datagram holds a 2-byte data type in network byte
 * order, one command byte, and then UTF-8 text. Start and Stop share one lock and the isStarted
 * flag, and Port is meaningful only after a successful Start.
 */
using System;
using System.Net;
using Microsoft.Practices.ServiceLocation;
using Utility.Transfer;
using Link.Infrastructure.Modules;
using Link.Infrastructure.Protocol;
using System.Text;

namespace Link.Kernel.Proxys.Assistant
{
    public class AssistantPeer : IUdpObserver
    {
        Udper udper;

        private bool isStarted;

        /// <summary>
        /// 本端端口
        /// </summary>
        public int Port { get; private set; }

        IAssistantKernelModule assistantKernelModule;

        private Int16 dataType = 0;

        public AssistantPeer(Int16 assistantDataType)
        {
            this.dataType = assistantDataType;
            // Port 0 on all interfaces lets the OS pick a free port, which Start reads back into
            // Port.
            udper = new Udper("0.0.0.0", 0, this);
            //注入Assistant内核模块
            assistantKernelModule = ServiceLocator.Current.GetInstance<IAssistantKernelModule>();
        }

        /// <summary>
        /// 开始服务
        /// </summary>
        /// <returns></returns>
        public bool Start()
        {
            lock (lockObj)
            {
                if (!isStarted)
                {
                    // If the socket fails to start, isStarted stays false and a later Start tries
                    // again.
                    isStarted = udper.Start("");
                    this.Port = udper.LocalPort;
                }
            }

            return isStarted;
        }

        /// <summary>
        /// 关闭服务
        /// </summary>
        public void Stop()
        {
            lock (lockObj)
            {
                if (isStarted)
                {
                    // The flag is cleared before stopping, so a failing Stop still leaves the peer
                    // marked as stopped.
                    isStarted = false;
                    try
                    {
                        udper.Stop();
                    }
                    catch
                    {
                    }
                }
            }
        }


        private readonly object lockObj = new object();

        public void OnReceived(IPEndPoint remoteEP, byte[] buffer)
        {
            // At least 3 bytes are needed: the 2-byte type plus the command byte.
            if (buffer == null || buffer.Length <= 2)
            {
                return;
            }

            // Converts from network order. For example, bytes 0x00 0x05 yield 5, and datagrams
            // whose type differs from dataType are ignored.
            Int16 uDataType = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(buffer, 0));
            if (uDataType != dataType)
            {
                return;
            }

            // Only TcpCmd datagrams are handled. Any other command byte is ignored.
            if (buffer[2] == (Byte)CommandType.TcpCmd)
            {
                try
                {
                    // The text starts after the 3 header bytes and runs to the end of the
                    // datagram.
                    string cmd = Encoding.UTF8.GetString(buffer, 3, buffer.Length - 3);
                    this.assistantKernelModule.OnReceiveUdpCmd(cmd);
                }
                catch (Exception ex)
                {

                }
            }
        }

    }
}
