namespace Utility.Transfer
{
    /// <summary>
    /// IPacker
    /// </summary>
    public interface IPacker
    {
        /// <summary>
        /// Create
        /// </summary>
        /// <returns>IPacker</returns>
        IPacker Create();

        /// <summary>
        /// PackSendData
        /// </summary>
        /// <param name="datas">datas</param>
        /// <returns>bytes</returns>
        byte[] PackSendData(params byte[][] datas);
    }
}
