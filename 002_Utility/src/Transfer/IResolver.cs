using System.Collections.Generic;
namespace Utility.Transfer
{
    /// <summary>
    /// IResolver
    /// </summary>
    public interface IResolver
    {
        /// <summary>
        /// RezovleData
        /// </summary>
        /// <param name="buffers">buffers</param>
        /// <param name="receiveBuffer">receiveBuffer</param>
        /// <param name="read">read</param>
        /// <returns>bool</returns>
        bool RezovleData(ref List<byte[]> buffers, byte[] receiveBuffer, int read);

        /// <summary>
        /// Create
        /// </summary>
        /// <returns>IResolver</returns>
        IResolver Create();
    }
}
