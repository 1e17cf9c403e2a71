/*
 * Wraps a UdpClient bound to a port, and to an address when one is given. It sends datagrams to
 * any endpoint and receives them in a loop of asynchronous receives. Start binds and issues the
 * first receive, and each callback issues the next one before passing the datagram and its sender
 * to the observer. Stop closes the socket and clears started, which ends the loop at the next
 * callback. Socket errors are swallowed throughout, so callers see only a false result or no
 * observer call.
 */
using System;
using System.Net;
using System.Net.Sockets;
namespace Utility.Transfer
{
    public class Udper
    {
        readonly object locker = new object();
        string localIP;
        int localPort;
        UdpClient client;
        IUdpObserver udpObserver;
        bool started = false;

        /// <summary>
        /// Without an address, Start binds the port on every local interface.
        /// </summary>
        public Udper(int port, IUdpObserver iUdpObserver)
        {
            this.localPort = port;
            this.udpObserver = iUdpObserver;
        }
        public Udper(string ip, int port, IUdpObserver iUdpObserver)
            :this(port, iUdpObserver)
        {
            this.localIP = ip;
        }

        #region 属性

        public string LocalIP
        {
            get { return localIP; }
        }
        public int LocalPort
        {
            get { return localPort; }
        }
        public string ReceiveIP { get; private set; }

        #endregion

        public bool Start(string receiveIP = "")
        {
            lock (locker)
            {
                if (!started)
                {
                    // Kept even when binding then fails. ReceiveEnd uses it to build the initial
                    // remote endpoint.
                    ReceiveIP = receiveIP;
                    try
                    {
                        if (string.IsNullOrEmpty(localIP))
                        {
                            client = new UdpClient(localPort);
                        }
                        else
                        {
                            client = new UdpClient(new IPEndPoint(IPAddress.Parse(localIP), localPort));
                        }

                        try
                        {
                            // With port 0 the system picks the port, and from here on LocalPort
                            // reports it.
                            localPort = (client.Client.LocalEndPoint as IPEndPoint).Port;
                        }
                        catch (Exception ex)
                        {

                        }
                        started = true;
                        client.BeginReceive(new AsyncCallback(ReceiveEnd), client);

                    }
                    catch (Exception ex)
                    {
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
                    started = false;
                    try
                    {
                        client.Client.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception ex)
                    {
                        ;
                    }
                    try
                    {
                        client.Client.Close(1);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }
        public void JoinGroup(IPAddress groupIPAddress, IPAddress localAddress)
        {
            lock (locker)
            {
                // Joining and leaving groups does nothing before Start or after Stop.
                if (started)
                {
                    try
                    {
                        client.JoinMulticastGroup(groupIPAddress, localAddress);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }
        public void RemoveGroup(IPAddress groupIPAddress)
        {
            lock (locker)
            {
                if (started)
                {
                    try
                    {
                        client.DropMulticastGroup(groupIPAddress);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        public bool Send(IPEndPoint destEP, byte[] buffer)
        {
            bool flag = false;
            // Returns true only when the send did not throw. A null or empty buffer, or a stopped
            // instance, gives false.
            if (started && buffer != null && buffer.Length > 0)
            {
                try
                {
                    client.Send(buffer, buffer.Length, destEP);
                    flag = true;
                }
                catch (Exception ex)
                {

                }
            }
            return flag;
        }


        private void ReceiveEnd(IAsyncResult ar)
        {
            if (started)
            {
                IPAddress ip = null;
                // An empty ReceiveIP stands for any address, and the port is the local one.
                if (string.IsNullOrEmpty(this.ReceiveIP))
                {
                    ip = IPAddress.Any;
                }
                else
                {
                    try
                    {
                        ip = IPAddress.Parse(this.ReceiveIP);
                    }
                    catch (Exception ex)
                    {

                        ;
                    }

                }
                // An unparsable ReceiveIP returns here without ending or reissuing the receive, so
                // no more datagrams arrive.
                if (ip == null) return;
                IPEndPoint remote = new IPEndPoint(ip, localPort);
                UdpClient c = (ar.AsyncState as UdpClient);
                try
                {
                    byte[] receiveData = null;
                    try
                    {
                        // EndReceive replaces remote with the sender's endpoint, and that endpoint
                        // is what the observer gets.
                        receiveData = c.EndReceive(ar, ref remote);
                    }
                    catch (SocketException)
                    {
                    }
                    // Issued before the observer runs, so handling a datagram does not delay the
                    // next receive. A SocketException above leaves receiveData null and only skips
                    // delivery.
                    c.BeginReceive(new AsyncCallback(ReceiveEnd), c);
                    if (receiveData != null && udpObserver != null) udpObserver.OnReceived(remote, receiveData);
                }
                catch (Exception ex)
                {
                }
            }
        }

    }
}
