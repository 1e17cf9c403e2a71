/*
 * Listens on the configured address and port and keeps a list of sessions, one per accepted
 * connection. Each accept callback creates a session, adds it, reports OnConnected, starts its
 * receive loop and issues the next accept. Each receive callback cuts the data into frames and
 * hands them to OnReceived. Disconnect removes a session, closes its socket and reports
 * OnDisconnected, and Stop does this for every session after closing the listener. A two-second
 * timer raises ListenErrorEvent whenever the listen address is not among the machine's IPv4
 * addresses.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Timers;
namespace Utility.Transfer
{
    public class TcpServer
    {
        IResolver iResolver;
        IPacker iPacker;
        string localIP = string.Empty;
        int localPort;
        ITcpObserver tcpObserver;
        readonly object locker = new object();
        bool started = false;
        /// <summary>
        /// Holds only the listening socket, in its Client property. Accepted connections get their
        /// own sessions.
        /// </summary>
        TcpSession session;
        /// <summary>
        /// This is a System.Timers.Timer, so Elapsed runs on a thread-pool thread.
        /// </summary>
        Timer timer = new Timer();

        public event EventHandler<EventArgs> ListenErrorEvent;
        private List<TcpSession> sessions = new List<TcpSession>();

        public TcpServer(string ip, int port, ITcpObserver iTcpObserver, IResolver resolver, IPacker packer)
        {
            this.localIP = ip;
            this.localPort = port;
            this.tcpObserver = iTcpObserver;
            this.session = new TcpSession(resolver, packer);
            this.iResolver = resolver;
            this.iPacker = packer;

            timer.Interval = 2000;
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
        }

        /// <summary>
        /// The check repeats every 2000 ms and the event carries null arguments. The server itself
        /// keeps running.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            bool isListenEnable = false;
            var ips = SocketHelper.GetLocalIps();
            if (ips != null && ips.Count > 0)
            {
                if (ips.Contains(localIP)) isListenEnable = true;
            }
            if (!isListenEnable)
            {
                if (ListenErrorEvent != null) ListenErrorEvent(this, null);
            }
        }

        public string LocalIP
        {
            get { return localIP; }
        }

        public int LocalPort
        {
            get { return localPort; }
        }

        public bool Start()
        {
            lock (locker)
            {
                if (!started)
                {
                    session.Client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                    try
                    {
                        session.Client.Bind(new IPEndPoint(IPAddress.Parse(localIP), localPort));
                        // Allows a backlog of 100 pending connections.
                        session.Client.Listen(100);
                        session.Client.BeginAccept(new AsyncCallback(AcceptEnd), session);
                        timer.Start();
                        started = true;
                        try
                        {
                            // Reads back the bound port, so with a port of 0, LocalPort reports
                            // the port the system chose.
                            localPort = (session.Client.LocalEndPoint as IPEndPoint).Port;
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed bind, listen or accept leaves started false and closes the new
                        // socket. Unlike TcpClient, no observer call reports the failure.
                        try
                        {
                            session.Client.Shutdown(SocketShutdown.Both);
                        }
                        catch { }
                        finally
                        {
                            try
                            {
                                session.Client.Close(1);
                            }
                            catch { }
                        }
                    }
                }

                return started;
            }
        }

        public void Stop()
        {
            lock (locker)
            {
                if (started)
                {
                    // Cleared first so that accept callbacks still in flight see the server as
                    // stopped.
                    started = false;
                    timer.Stop();
                    try
                    {
                        session.Client.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception ex)
                    {
                        ;
                    }
                    finally
                    {
                        try
                        {
                            session.Client.Close(1);
                        }
                        catch { }
                    }

                    // Iterates over a copy because Disconnect removes from the list. The lock is
                    // reentrant, so Disconnect can take it again on this thread.
                    foreach (var session in this.sessions.ToArray())
                    {
                        this.Disconnect(session);
                    }
                    sessions.Clear();
                }
            }
        }

        public void Disconnect(TcpSession tcpSession)
        {
            lock (locker)
            {
                // Only a session still in the list is closed and reported. Repeated calls from
                // Stop and from failed receives therefore give one OnDisconnected per session.
                if (sessions.Remove(tcpSession))
                {
                    try
                    {
                        tcpSession.Client.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception)
                    { }
                    try
                    {
                        tcpSession.Client.Close(1);
                    }
                    catch (Exception ex)
                    { }

                    this.tcpObserver.OnDisconnected(tcpSession);
                }
            }
        }

        private void AcceptEnd(IAsyncResult ar)
        {
            TcpSession item = null;
            try
            {
                // After Stop closes the listener, EndAccept throws. The catch absorbs that,
                // and started is false, so no new accept is issued.
                var socket = session.Client.EndAccept(ar);

                item = new TcpSession(this.iResolver, this.iPacker);
                item.ReceiveBuffer = new byte[TcpSession.BufferLength];
                item.Client = socket;

                lock (locker)
                {
                    // A connection accepted after Stop began is closed at once, and no further
                    // accept is issued.
                    if (!started)
                    {
                        try
                        {
                            socket.Close();
                        }
                        catch { }
                        return;
                    }
                    this.sessions.Add(item);
                    if (this.tcpObserver != null)
                    {
                        // Called before the first receive is started, so the observer sees the
                        // connection before any of its frames.
                        this.tcpObserver.OnConnected(item);
                    }
                }

                //有客户端连接进来
                try
                {
                    item.Client.BeginReceive(item.ReceiveBuffer, 0, item.ReceiveBuffer.Length, SocketFlags.None, new AsyncCallback(ReceiveEnd), item);
                }
                catch { this.Disconnect(item); }
            }
            catch (Exception ex)
            {
                // A failure after the session was built is logged and handed to Disconnect, which
                // does nothing if the session was never added.
                if (item != null)
                {
                    LogMgr.Instance.LogException(ex);
                    this.Disconnect(item);
                }
                
            }


            // The next accept is issued even after a failed accept, as long as the server is still
            // started.
            if (started)
            {
                try
                {
                    session.Client.BeginAccept(new AsyncCallback(AcceptEnd), session);
                }
                catch (Exception ex)
                {
                    LogMgr.Instance.LogException(ex);
                }
            }
        }

        private void ReceiveEnd(IAsyncResult ar)
        {
            // This local variable hides the field of the same name, so Disconnect below acts on
            // the client session and not on the listener.
            TcpSession session = ar.AsyncState as TcpSession;
            try
            {
                Int32 iRx = session.Client.EndReceive(ar);
                if (iRx > 0)
                {
                    List<byte[]> buffers = new List<byte[]>();
                    if (!session.RezovleData(ref buffers, iRx))
                    {
                        //数据错误，处理断开
                        this.tcpObserver.OnException(new Exception("rezovle data error"));
                        this.Disconnect(session);
                    }
                    else
                    {
                        if (buffers.Count > 0)
                        {
                            foreach (var buffer in buffers)
                            {
                                try
                                {
                                    this.tcpObserver.OnReceived(session, buffer);
                                }
                                catch (Exception ex)
                                {
                                    ;
                                }
                            }
                        }
                        // The next receive is issued only after all frames are delivered, so
                        // receives on one session never overlap.
                        session.Client.BeginReceive(session.ReceiveBuffer, 0, session.ReceiveBuffer.Length, SocketFlags.None, new AsyncCallback(this.ReceiveEnd), session);
                    }
                }
                else
                {
                    this.Disconnect(session);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a receive on a socket that Disconnect already closed,
                // drops only this session.
                this.Disconnect(session);
            }
        }
    }
}
