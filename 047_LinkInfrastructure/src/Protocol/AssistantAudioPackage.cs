using System;
using System.Net;

namespace Link.Infrastructure.Protocol
{
    /// <summary>
    /// 音频包(AAC),布局见CommandType
    /// </summary>
    public class AssistantAudioPackage
    {
        private const int HeaderLength = 13;

        public int Rate { get; set; }

        public int Bit { get; set; }

        public int Channels { get; set; }

        public byte[] Data { get; set; }

        /// <summary>
        /// buffer为整个负载(含类型字节)
        /// </summary>
        public void Deserialize(byte[] buffer)
        {
            if (buffer == null || buffer.Length < HeaderLength)
            {
                throw new ArgumentException("audio package too short");
            }
            this.Rate = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(buffer, 1));
            this.Bit = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(buffer, 5));
            this.Channels = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(buffer, 9));
            this.Data = new byte[buffer.Length - HeaderLength];
            Buffer.BlockCopy(buffer, HeaderLength, this.Data, 0, this.Data.Length);
        }
    }
}
