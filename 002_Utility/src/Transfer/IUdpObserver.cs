using System.Net;
namespace Utility.Transfer
{
    /// <summary>
    /// IUdpObserver
    /// </summary>
    public interface IUdpObserver
    {
        /// <summary>
        /// OnReceived
        /// </summary>
        /// <param name="remoteEP">remoteEP</param>
        /// <param name="buffer">buffer</param>
        void OnReceived(IPEndPoint remoteEP, byte[] buffer);
    }
}
