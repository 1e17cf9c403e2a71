/*
 * Handles one TCP session with the assistant device. Received buffers are added to a message pool,
 * and the pool's ProcessDataEvent handler reads byte 0 to tell heartbeats, camera packets, audio
 * packets and UTF-8 text commands apart. Each non-heartbeat type is forwarded to the kernel module
 * resolved from the service locator. The channel sends its own one-byte heartbeat every 12 seconds
 * through a one-shot timer that is re-armed after each send. OnDisconnected disposes the pool and
 * the timer under the same lock the heartbeat takes.
 */
using Link.Infrastructure.Modules;
using Link.Infrastructure.Protocol;
using Link.Kernel.Proxys.Assistant;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Text;
using System.Threading;
using Utility.ThreadSupport;
using Utility.Transfer;

namespace Link.Kernel.Proxys.Assistant
{
    public class AssistantChannel
    {
        /// <summary>
        /// 心跳缓冲区
        /// </summary>
        public static byte[] HeartBeatBuffer;

        IAssistantKernelModule assistantKernelModule;

        MessagePool<byte[]> pools;
        Timer timer;

        /// <summary>
        /// 12000 ms, that is 12 seconds, used both as the timer's first due time and for each
        /// re-arm.
        /// </summary>
        private const int HeartBeatSpan = 12000;

        private TcpSession tcpSession;

        /// <summary>
        /// Guards the timer field so HeartBeat and OnDisconnected cannot both touch it at once.
        /// </summary>
        private readonly object locker = new object();

        static AssistantChannel()
        {
            // A single-byte frame holding only the HeartBeat command type, shared by every
            // channel.
            HeartBeatBuffer = new byte[1];
            Byte data = (byte)CommandType.HeartBeat;
            HeartBeatBuffer[0] = data;
        }

        public AssistantChannel(TcpSession session)
        {
            tcpSession = session;

            // A period of -1 makes the timer fire once. HeartBeat re-arms it, so the next beat is
            // scheduled only after the previous send.
            timer = new Timer(new TimerCallback(HeartBeat), null, AssistantChannel.HeartBeatSpan, -1);
            //注入Assistant内核模块
            assistantKernelModule = ServiceLocator.Current.GetInstance<IAssistantKernelModule>();

            pools = new MessagePool<byte[]>();
            this.pools.ProcessDataEvent += new MessagePool<byte[]>.ProcessDataEventHandle(pools_ProcessDataEvent);
            // The pool is started in the constructor so OnReceive can queue data right away.
            this.pools.Start();
        }

        #region 属性

        /// <summary>
        /// 连接时间
        /// </summary>
        public DateTime ConnectedTime { get; set; }

        /// <summary>
        /// 心跳时间
        /// </summary>
        public DateTime HeartbeatTime { get; set; }

        #endregion

        void pools_ProcessDataEvent(byte[] buffer)
        {
            // Empty buffers are dropped because byte 0 is needed to pick the command type.
            if (buffer == null || buffer.Length == 0)
            {
                return;
            }

            CommandType cmd = (CommandType)buffer[0];
            switch (cmd)
            {
                // Incoming heartbeats need no reply, since the channel sends its own on the timer.
                case CommandType.HeartBeat:
                    break;
                case CommandType.CameraData:
                    try
                    {
                        // Deserialize errors are swallowed so one bad packet does not stop the
                        // pool's processing.
                        AssistantVideoPackage package = new AssistantVideoPackage();
                        package.Deserialize(buffer);
                        if (this.assistantKernelModule != null)
                        {
                            assistantKernelModule.OnReceiveCameraData(package);
                        }
                    }
                    catch
                    {
                    }
                    break;
                case CommandType.TcpCmd:
                    // Skips the type byte and decodes the rest as UTF-8. For example, a 10-byte
                    // buffer gives a 9-byte command string starting at index 1.
                    string tcpCommand = Encoding.UTF8.GetString(buffer, 1, buffer.Length - 1);
                    if (this.assistantKernelModule != null)
                    {
                        assistantKernelModule.OnReceiveTcpCmd(tcpCommand);
                    }
                    break;
                case CommandType.AudioData:
                    try
                    {
                        AssistantAudioPackage package = new AssistantAudioPackage();
                        package.Deserialize(buffer);
                        if (this.assistantKernelModule != null)
                        {
                            assistantKernelModule.OnReceiveAudioData(package);
                        }
                    }
                    catch
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// 开始
        /// </summary>
        public void OnStart()
        {
            if (this.assistantKernelModule != null)
            {
                assistantKernelModule.OnConnected();
            }
        }

        /// <summary>
        /// 结束
        /// </summary>
        public void OnStop()
        {
            if (this.assistantKernelModule != null)
            {
                assistantKernelModule.OnDisconnected();
            }
        }

        /// <summary>
        /// 发送命令
        /// </summary>
        /// <param name="buffer"></param>
        public void SendCmd(byte[] buffer)
        {
            // Sends two segments, the TcpCmd type byte and then the payload, which is the same
            // framing the receive path expects.
            tcpSession.Send(new byte[][] { new byte[] { ((byte)CommandType.TcpCmd) }, buffer });
        }

        /// <summary>
        /// 接收到数据
        /// </summary>
        /// <param name="buffer"></param>
        public void OnReceive(byte[] buffer)
        {
            // Data is queued rather than handled inline, so processing happens on the pool's
            // callback.
            this.pools.Add(buffer);
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public void OnDisconnected()
        {
            // The pool is disposed first so no more buffers are dispatched to the kernel module.
            this.pools.Dispose();

            lock (locker)
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }


        private void HeartBeat(object obj)
        {
            lock (locker)
            {
                // The null check under the lock stops a beat that fires just after OnDisconnected
                // has disposed and cleared the timer.
                if (this.timer != null)
                {
                    this.tcpSession.Send(new byte[][] { AssistantChannel.HeartBeatBuffer });
                    this.timer.Change(AssistantChannel.HeartBeatSpan, -1);
                }
            }
        }
    }
}
