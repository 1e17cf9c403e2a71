/*
 * Splits a TCP byte stream into frames, each a 4-byte big-endian length followed by that many
 * bytes. Bytes left over from one receive are kept in tempBuffer. Each call treats tempBuffer
 * followed by the first read bytes of receiveBuffer as one stream, with index counting from the
 * start of tempBuffer. RezovleData calls TryRezovleData until no complete frame remains, then
 * saves the unread tail as the new tempBuffer. One instance holds the state of one connection.
 */
using System;
using System.Collections.Generic;
namespace Utility.Transfer
{
    public class DefaultResolver : IResolver
    {
        /// <summary>
        /// 拆包的临时缓存
        /// </summary>
        private byte[] tempBuffer = null;
        /// <summary>
        /// 拆包
        /// </summary>
        /// <param name="receiveBuffer">接收缓存</param>
        /// <param name="read">读取字节数</param>
        /// <returns></returns>
        public bool RezovleData(ref List<byte[]> buffers, byte[] receiveBuffer, int read)
        {
            bool result = false;
            byte[] buff;
            int index = 0;
            while (true)
            {
                result = this.TryRezovleData(read, receiveBuffer, ref index, out buff);
                //验证数据是否合乎规则
                if (result)
                {
                    //如果取不到完整包，中断取包操作
                    if (buff == null) break;
                    //取到完整包放入集合中
                    buffers.Add(buff);
                }
                else
                {
                    //校验失败，处理断开连接
                    return result;
                }
            }//end while

            //数据不全处理
            if (tempBuffer != null && tempBuffer.Length != 0)
            {
                // Example: with a tempBuffer of 6 bytes, read 20 and index 14 after one frame, 12
                // bytes are left, all taken from receiveBuffer starting at offset 8.
                if (tempBuffer.Length + read - index > 0)
                {
                    var temp = new byte[tempBuffer.Length + read - index];
                    // Parsing stopped inside tempBuffer, so its tail and all read bytes of
                    // receiveBuffer are kept together.
                    if (index < tempBuffer.Length)
                    {
                        Buffer.BlockCopy(tempBuffer, index, temp, 0, tempBuffer.Length - index);
                        Buffer.BlockCopy(receiveBuffer, 0, temp, tempBuffer.Length - index, read);
                    }
                    else
                    {
                        Buffer.BlockCopy(receiveBuffer, index - tempBuffer.Length, temp, 0, temp.Length);

                    }
                    tempBuffer = temp;
                }
                else
                {
                    // Everything was consumed, so no partial frame is carried into the next call.
                    tempBuffer = null;
                }
            }
            else
            {
                // With no carried bytes, index is a plain offset into receiveBuffer. The tail is
                // copied out because the same receiveBuffer is handed to the next receive.
                if (read - index > 0)
                {
                    var temp = new byte[read - index];
                    Buffer.BlockCopy(receiveBuffer, index, temp, 0, temp.Length);
                    tempBuffer = temp;
                }
            }

            //receiveBuffer数据处理完毕
            return result;
        }

        /// <summary>
        /// 解包
        /// </summary>
        /// <param name="read"></param>
        /// <param name="receiveBuffer">接收缓存</param>
        /// <param name="index">获取的数据起始index</param>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool TryRezovleData(int read, byte[] receiveBuffer, ref int index, out byte[] data)
        {
            bool result = true;
            data = null;
            int byteslen = 0;
            if (tempBuffer != null && tempBuffer.Length > 0)
            {
                // The whole header is inside tempBuffer. The payload is the rest of tempBuffer
                // after the header, continued from the start of receiveBuffer. Example: tempBuffer
                // holds 6 bytes (length 10 plus 2 payload bytes) and read is 20, so 22 bytes are
                // available. 2 bytes come from tempBuffer and 8 from receiveBuffer, and index
                // becomes 14.
                if (index + 4 <= tempBuffer.Length)
                {
                    //从tempBuffer中取首4个byte即为此次接收的字节数
                    byteslen = System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt32(tempBuffer, index));
                    if (byteslen > 0)
                    {
                        if (byteslen <= tempBuffer.Length + read - index - 4)
                        {
                            //据此声明缓存数据
                            data = new byte[byteslen];
                            //先取tempBuffer中剩余length个
                            if (index + 4 < tempBuffer.Length)
                            {
                                Buffer.BlockCopy(tempBuffer, index + 4, data, 0, tempBuffer.Length - index - 4);
                            }
                            //再取receiveBuffer中的，保证已满足数据长度的要求
                            Buffer.BlockCopy(receiveBuffer, 0, data, tempBuffer.Length - index - 4, byteslen - (tempBuffer.Length - index - 4));
                            //赋值新索引
                            index = index + 4 + byteslen;
                        }
                    }
                    else if (byteslen == 0) { index = index + 4 + byteslen; }
                    else
                    {
                        //非法数据
                        result = false;
                    }
                }
                else if (index < tempBuffer.Length && index + 4 > tempBuffer.Length)
                {
                    // The header is split across the two buffers, and it is read only when at
                    // least one byte follows it. Example: 2 header bytes at the end of tempBuffer
                    // take 2 more from receiveBuffer, and the payload starts at receiveBuffer
                    // offset 2.
                    if (index + 4 + 1 <= tempBuffer.Length + read)
                    {
                        //tempBuffer末尾不够4byte，其余从receiveBuffer中取
                        byte[] bytesArray = new byte[4];
                        Buffer.BlockCopy(tempBuffer, index, bytesArray, 0, tempBuffer.Length - index);
                        Buffer.BlockCopy(receiveBuffer, 0, bytesArray, tempBuffer.Length - index, 4 - (tempBuffer.Length - index));
                        //从tempBuffer中取首4个byte即为此次接收的字节数
                        byteslen = System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt32(bytesArray, 0));
                        if (byteslen > 0)
                        {
                            if (byteslen <= tempBuffer.Length + read - index - 4)
                            {
                                //据此声明缓存数据
                                data = new byte[byteslen];
                                //数据只从receiveBuffer取
                                Buffer.BlockCopy(receiveBuffer, 4 - (tempBuffer.Length - index), data, 0, byteslen);
                                //赋值新索引
                                index = index + 4 + byteslen;
                            }
                        }
                        else if (byteslen == 0) { index = index + 4; }
                        else
                        {
                            result = false;
                        }
                    }
                }
                else if (index >= tempBuffer.Length && index + 4 + 1 <= tempBuffer.Length + read)
                {
                    //此次接收的字节数,从receiveBuffer取
                    byteslen = System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt32(receiveBuffer, index - tempBuffer.Length));
                    // The header lies in receiveBuffer at index minus tempBuffer.Length, and again
                    // needs one byte after it.
                    if (byteslen > 0)
                    {
                        if (byteslen <= tempBuffer.Length + read - index - 4)
                        {
                            data = new byte[byteslen];
                            Buffer.BlockCopy(receiveBuffer, index - tempBuffer.Length + 4, data, 0, byteslen);
                            //赋值新索引
                            index = index + 4 + byteslen;
                        }
                    }
                    else if (byteslen == 0) { index = index + 4; }
                    else
                    {
                        result = false;
                    }
                }
            }
            else
            {
                // The extra 1 means a header with nothing after it is left for the next call,
                // where it will sit in tempBuffer.
                if (index + 4 + 1 <= read)
                {
                    byteslen = System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt32(receiveBuffer, index));
                    if (byteslen > 0)
                    {
                        if (byteslen <= read - index - 4)
                        {
                            data = new byte[byteslen];
                            Buffer.BlockCopy(receiveBuffer, index + 4, data, 0, byteslen);
                            //赋值新索引
                            index = index + 4 + byteslen;
                        }
                    }
                    else if (byteslen == 0) { index = index + 4; }
                    else
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        public IResolver Create()
        {
            return new DefaultResolver();
        }
    }

}
