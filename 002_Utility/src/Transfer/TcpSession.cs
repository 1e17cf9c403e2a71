/*
 * Holds one connection's socket, its 1024-byte receive buffer, a Tag free for the caller, and its
 * own resolver and packer. The constructor takes fresh instances from the given ones through
 * Create, so parse state such as leftover bytes is never shared between connections. Send frames
 * outgoing arrays with the packer, and RezovleData splits received bytes with the resolver.
 * Without them, data goes out and comes in unframed.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
namespace Utility.Transfer
{
    public class TcpSession
    {
        public const int BufferLength = 1024;

        IResolver resolver;
        IPacker packer;
        public TcpSession(IResolver iResolver, IPacker iPacker)
        {
            if (iResolver != null)
                this.resolver = iResolver.Create();
            if (iPacker != null)
                this.packer = iPacker.Create();
        }

        public object Tag { get; set; }
        /// <summary>
        /// 客户端连接
        /// </summary>
        /// <value>The client.</value>
        public Socket Client { get; set; }
        /// <summary>
        /// 接收数据缓存
        /// </summary>
        /// <value>The recevie buffer.</value>
        public byte[] ReceiveBuffer { get; set; }

        /// <summary>
        /// 结构：包头+ data内容
        /// 包头：0-3内容表示后面数据的长度
        /// </summary>
        public int Send(params byte[][] datas)
        {
            int iRet = 0;
            // Returns the byte count that Socket.Send reports. Exceptions are swallowed, so it
            // returns 0 when the socket is absent or not connected, or when any step throws.
            if (Client != null && Client.Connected)
            {
                try
                {
                    byte[] sendData = null;
                    if (this.packer != null)
                    {
                        sendData = this.packer.PackSendData(datas);
                    }
                    else
                    {
                        // Without a packer, several arrays are joined with no length prefix, and a
                        // single array is sent as given. An empty array list makes datas[0] throw,
                        // which also yields 0.
                        if (datas.Length > 1)
                        {
                            int datalen = 0;
                            foreach (var item in datas)
                            {
                                datalen += item.Length;
                            }
                            sendData = new byte[datalen];
                            int offset = 0;
                            for (int i = 0; i < datas.Length; i++)
                            {
                                var b = datas[i];
                                Buffer.BlockCopy(b, 0, sendData, offset, b.Length);
                                offset += b.Length;
                            }
                        }
                        else sendData = datas[0];
                    }

                    iRet = Client.Send(sendData);
                }
                catch (Exception ex)
                {
                }
            }

            return iRet;
        }

        /// <summary>
        /// 拆包
        /// </summary>
        /// <param name="read">本次接收数据的总长度</param>
        public bool RezovleData(ref List<byte[]> buffers, int read)
        {
            
            // Without a resolver, the first read bytes form one chunk, so frame boundaries follow
            // receive boundaries.
            if (this.resolver != null)
                return this.resolver.RezovleData(ref buffers, this.ReceiveBuffer, read);
            
            byte[] buff = new byte[read];
            Buffer.BlockCopy(this.ReceiveBuffer, 0, buff, 0, read);
            buffers.Add(buff);
            return true;
        }
    }
}
