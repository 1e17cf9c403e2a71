/*
 * Frames outgoing data as a 4-byte big-endian length followed by all the given arrays joined in
 * order. Example: arrays of 3 and 2 bytes give the prefix 00 00 00 05 and a 9-byte result.
 */
using System;

namespace Utility.Transfer
{
    /// <summary>
    /// 包头各个字段必须固定，不能使用protobuf
    /// 0-3 int 
    /// 4 .... data
    /// </summary>
    public class DefaultPacker : IPacker
    {
        /// <summary>
        /// Returns a fresh packer, which TcpSession calls to get its own instance.
        /// </summary>
        public IPacker Create()
        {
            return new DefaultPacker();
        }

        public byte[] PackSendData(params byte[][] datas)
        {
            int datalen = 0;
            foreach (var item in datas)
            {
                datalen += item.Length;
            }
            byte[] sendData = new byte[datalen + 4];
            var buffer = BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(datalen));
            Buffer.BlockCopy(buffer, 0, sendData, 0, buffer.Length);
            int offset = 4;
            for (int i = 0; i < datas.Length; i++)
            {
                var b = datas[i];
                Buffer.BlockCopy(b, 0, sendData, offset, b.Length);
                offset += b.Length;
            }
            return sendData;
        }
    }
}
