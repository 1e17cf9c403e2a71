/*
 * Runs a TCP listener that serves one assistant client at a time, alongside an AssistantPeer whose
 * port is published as LocalUdpPort. Start creates both and arms a one-shot timer. OnConnected
 * wraps the first session in an AssistantChannel and rejects any further session while one is
 * active. OnReceived refreshes that channel's heartbeat, and Check drops sessions that have been
 * silent too long. The sessions set, currentChannel and ConnectedSession are always changed
 * together under lockObj, and TCP disconnects are issued outside that lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Utility;
using Utility.Transfer;

namespace Link.Kernel.Proxys.Assistant
{
    public class AssistantServer : ITcpObserver
    {
        private TcpServer tcpServer;
        private Timer checkTimer;
        private bool isStarted = false;
        private const int CheckSpan = 10000;
        private AssistantPeer assistantPeer;
        private short assistantDataType;
        private HashSet<TcpSession> sessions = new HashSet<TcpSession>();
        private AssistantChannel currentChannel;
        private readonly object lockObj = new object();

        public AssistantServer(short dataType)
        {
            this.assistantDataType = dataType;
        }

        public bool IsStarted
        {
            get { return this.isStarted; }
        }

        /// <summary>
        /// 连接上的会话
        /// </summary>
        public string ConnectedSession { get; private set; }

        public int LocalTcpPort { get; private set; }

        public int LocalUdpPort { get; private set; }

        public bool Start()
        {
            lock (this.lockObj)
            {
                if (!this.isStarted)
                {
                    // Port 0 lets the system pick a free port, so the real port is read back from
                    // LocalPort after a successful start.
                    this.tcpServer = new TcpServer("0.0.0.0", 0, this, new DefaultResolver(),
                        new DefaultPacker());
                    this.isStarted = this.tcpServer.Start();
                    if (this.isStarted)
                    {
                        this.LocalTcpPort = tcpServer.LocalPort;
                        this.assistantPeer = new AssistantPeer(this.assistantDataType);
                        this.assistantPeer.Start();
                        this.LocalUdpPort = this.assistantPeer.Port;
                        // The timer fires once after CheckSpan milliseconds; Check re-arms it, so
                        // checks never overlap.
                        this.checkTimer = new Timer(Check, null, CheckSpan, Timeout.Infinite);
                    }
                }
            }
            return this.isStarted;
        }

        /// <summary>
        /// The TCP server is stopped outside the lock: its disconnect callbacks take the same lock
        /// while holding the server's own.
        /// </summary>
        public void Stop()
        {
            TcpServer server = null;
            lock (this.lockObj)
            {
                if (this.isStarted)
                {
                    this.isStarted = false;
                    server = this.tcpServer;
                    if (this.assistantPeer != null)
                    {
                        this.assistantPeer.Stop();
                        this.assistantPeer = null;
                    }
                    if (this.checkTimer != null)
                    {
                        this.checkTimer.Dispose();
                        this.checkTimer = null;
                    }
                    // The TCP server is stopped only after the lock is released, in the code
                    // below.
                    this.ConnectedSession = string.Empty;
                }
            }
            if (server != null)
            {
                server.Stop();
            }
        }

        /// <summary>
        /// At most one session is ever tracked, so this drops the current client if there is one.
        /// </summary>
        public void Disconnect()
        {
            TcpSession tcpSession = null;
            lock (this.lockObj)
            {
                if (this.sessions.Count > 0)
                {
                    tcpSession = this.sessions.FirstOrDefault();
                }
            }
            if(tcpSession != null)
            {
                this.tcpServer.Disconnect(tcpSession);
            }
        }

        /// <summary>
        /// The endpoint lookup may throw if the socket is already closed; ConnectedSession then
        /// stays null.
        /// </summary>
        public void OnConnected(TcpSession tcpSession)
        {
            string remoteEndPoint = null;
            try
            {
                remoteEndPoint = tcpSession.Client.RemoteEndPoint.ToString();
            }
            catch
            { }
            var needDisconnect = false;
            lock (this.lockObj)
            {
                if (this.currentChannel == null)
                {
                    var timeNow = DateTime.Now;
                    var channel = new AssistantChannel(tcpSession);
                    channel.ConnectedTime = timeNow;
                    channel.HeartbeatTime = timeNow;
                    tcpSession.Tag = channel;
                    this.sessions.Add(tcpSession);
                    channel.OnStart();
                    this.currentChannel = channel;
                    this.ConnectedSession = remoteEndPoint;
                }
                else
                {
                    // A second client is refused while a channel is active; it is disconnected
                    // below, outside the lock.
                    needDisconnect = true;
                }
            }
            if (needDisconnect)
            {
                this.tcpServer.Disconnect(tcpSession);
            }
        }

        /// <summary>
        /// Returns false when no channel is active or when sending the UTF-8 bytes throws.
        /// </summary>
        public bool SendCmd(string cmd)
        {
            if (this.currentChannel != null)
            {
                try
                {
                    this.currentChannel.SendCmd(Encoding.UTF8.GetBytes(cmd));
                    return true;
                }
                catch(Exception)
                {
                }
            }

            return false;
        }

        public void OnDisconnected(TcpSession tcpSession)
        {
            lock (this.lockObj)
            {
                // Rejected sessions were never added, so their disconnect leaves the active
                // channel untouched.
                if (this.sessions.Contains(tcpSession))
                {
                    var channel = tcpSession.Tag as AssistantChannel;
                    this.sessions.Remove(tcpSession);
                    channel.OnDisconnected();
                    channel.OnStop();
                    this.currentChannel = null;
                    this.ConnectedSession = string.Empty;
                }
            }
        }

        /// <summary>
        /// Any incoming data counts as a heartbeat. Sessions without a channel Tag (refused ones)
        /// are ignored.
        /// </summary>
        public void OnReceived(TcpSession tcpSession, byte[] buffer)
        {
            var channel = tcpSession.Tag as AssistantChannel;
            if (channel != null)
            {
                channel.HeartbeatTime = DateTime.Now;
                channel.OnReceive(buffer);
            }
        }

        public void OnException(Exception exception)
        {
        }

        private void Check(object obj)
        {
            // A snapshot lets disconnects run outside the lock, for the same reason given for
            // Stop.
            var clientArr = new HashSet<TcpSession>();
            lock (this.lockObj)
            {
                foreach (var cl in this.sessions)
                {
                    clientArr.Add(cl);
                }
            }
            foreach (var client in clientArr)
            {
                var channel = client.Tag as AssistantChannel;
                // Worked example: checks run every 10 s, so a client silent since t=0 is dropped
                // at the first check after t=30 s, no later than about t=40 s.
                if ((DateTime.Now - channel.HeartbeatTime) > TimeSpan.FromSeconds(30))
                {
                    this.tcpServer.Disconnect(client);
                }
            }
            lock (this.lockObj)
            {
                // The timer is re-armed only while the server is running, so checking ends after
                // Stop.
                if (this.isStarted)
                {
                    this.checkTimer.Change(CheckSpan, Timeout.Infinite);
                }
            }
        }
    }
}
