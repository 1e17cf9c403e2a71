using System;
namespace Utility.Transfer
{
    /// <summary>
    /// ITcpObserver
    /// </summary>
    public interface ITcpObserver
    {
        /// <summary>
        /// OnConnected
        /// </summary>
        /// <param name="tcpSession">tcpSession</param>
        void OnConnected(TcpSession tcpSession);

        /// <summary>
        /// OnDisconnected
        /// </summary>
        /// <param name="tcpSession">tcpSession</param>
        void OnDisconnected(TcpSession tcpSession);

        /// <summary>
        /// OnReceived
        /// </summary>
        /// <param name="tcpSession">tcpSession</param>
        /// <param name="buffer">buffer</param>
        void OnReceived(TcpSession tcpSession, byte[] buffer);

        /// <summary>
        /// OnException
        /// </summary>
        /// <param name="exception">exception</param>
        void OnException(Exception exception);
    }
}
