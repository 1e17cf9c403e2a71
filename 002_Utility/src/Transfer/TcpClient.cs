/*
 * Connects to the configured address and port, then reads the connection in a loop of asynchronous
 * receives. TcpSession.RezovleData cuts each receive into frames, and every frame goes to the
 * observer's OnReceived. The next receive is issued only after that, so only one callback at a
 * time touches the session's parse state. Send passes data to TcpSession.Send, and Stop closes the
 * socket and reports OnDisconnected.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
namespace Utility.Transfer
{
    public class TcpClient
    {
        IResolver iResolver;
        IPacker iPacker;
        string localIP = string.Empty;
        int localPort;
        ITcpObserver tcpObserver;
        readonly object locker = new object();
        bool started = false;
        TcpSession session;

        /// <summary>
        /// ip and port are the remote endpoint to connect to. The resolver and packer act as
        /// prototypes that each new session copies through Create.
        /// </summary>
        public TcpClient(string ip, int port, ITcpObserver iTcpObserver, IResolver resolver, IPacker packer)
        {
            this.localIP = ip;
            this.localPort = port;
            this.tcpObserver = iTcpObserver;
            this.iResolver = resolver;
            this.iPacker = packer;
        }

        public bool Start()
        {
            lock (locker)
            {
                if (!started)
                {
                    try
                    {
                        // Each successful Start builds a new session, so the client can be started
                        // again after Stop.
                        this.session = new TcpSession(this.iResolver, this.iPacker);
                        this.session.Client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                        this.session.Client.Connect(IPAddress.Parse(localIP), localPort);
                        this.session.ReceiveBuffer = new Byte[TcpSession.BufferLength];
                        this.session.Client.BeginReceive(session.ReceiveBuffer, 0, session.ReceiveBuffer.Length, SocketFlags.None, new AsyncCallback(ReceiveEnd), session);

                        // started becomes true only after the first receive is issued, and
                        // OnConnected then runs inside the lock.
                        started = true;

                        if (started)
                        {
                            this.tcpObserver.OnConnected(this.session);
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure the socket is closed, the observer gets OnException, and
                        // Start returns false.
                        if (!started && this.session != null && this.session.Client != null)
                        {
                            this.session.Client.Close();
                        }
                        this.tcpObserver.OnException(ex);
                    }
                }
            }

            return started;
        }

        public void Stop()
        {
            lock (locker)
            {
                if (started)
                {
                    started = false;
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
                            // Close(1) lets the socket try to send queued data for up to one
                            // second before closing.
                            session.Client.Close(1);
                        }
                        catch { }
                    }
                    // started was checked and cleared under the lock, so OnDisconnected fires once
                    // per connection even if several paths call Stop.
                    this.tcpObserver.OnDisconnected(this.session);
                }
            }
        }

        /// <summary>
        /// 结构：int 包头 + data 数据
        /// int 包头：指明后面data的数据字节数
        /// </summary>
        public int Send(params byte[][] datas)
        {
            int sendlen = 0;
            // Returns 0 when the client is not started or gets no arrays. Otherwise it returns the
            // count that TcpSession.Send reports.
            if (datas != null && datas.Length > 0 && started)
            {
                try
                {
                    sendlen = this.session.Send(datas);
                }
                catch (Exception ex)
                {
                    this.tcpObserver.OnException(ex);
                    this.Stop();
                }
            }
            return sendlen;
        }

        private void ReceiveEnd(IAsyncResult ar)
        {
            TcpSession session = ar.AsyncState as TcpSession;
            try
            {
                Int32 iRx = session.Client.EndReceive(ar);
                // Zero bytes means the remote side closed the connection.
                if (iRx > 0)
                {
                    List<byte[]> buffers = new List<byte[]>();

                    if (!session.RezovleData(ref buffers, iRx))
                    {
                        //数据错误，处理断开
                        this.tcpObserver.OnException(new Exception("rezovle data error"));
                        this.Stop();
                    }
                    else
                    {
                        if (buffers.Count > 0)
                        {
                            foreach (var buffer in buffers)
                            {
                                try
                                {
                                    // An exception from the observer is dropped, so the remaining
                                    // frames and the next receive still go ahead.
                                    this.tcpObserver.OnReceived(session, buffer);

                                }
                                catch (Exception ex)
                                {

                                }
                            }
                        }
                        session.Client.BeginReceive(session.ReceiveBuffer, 0, session.ReceiveBuffer.Length, SocketFlags.None, new AsyncCallback(this.ReceiveEnd), session);
                    }
                }
                else
                {
                    this.Stop();
                }
            }
            catch (Exception ex)
            {
                lock (locker)
                {
                    // A failed receive from an earlier connection's session must not stop the
                    // connection that a later Start created.
                    if (session == this.session)
                    {
                        this.Stop();
                    }
                }
            }
        }
    }
}
