using System;
using System.Net;

namespace Link.Infrastructure.Protocol
{
    /// <summary>
    /// 视频包(一帧的一片),布局见CommandType
    /// </summary>
    public class AssistantVideoPackage
    {
        private const int HeaderLength = 14;

        /// <summary>
        /// 方向:1/3 旋转90°,5 居中裁剪,其他 正向
        /// </summary>
        public byte Direction { get; set; }

        public int FrameIndex { get; set; }

        public int PackageIndex { get; set; }

        public int PackageNumber { get; set; }

        public byte[] Data { get; set; }

        /// <summary>
        /// buffer为整个负载(含类型字节)
        /// </summary>
        public void Deserialize(byte[] buffer)
        {
            if (buffer == null || buffer.Length < HeaderLength)
            {
                throw new ArgumentException("video package too short");
            }
            this.Direction = buffer[1];
            this.FrameIndex = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(buffer, 2));
            this.PackageIndex = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(buffer, 6));
            this.PackageNumber = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(buffer, 10));
            this.Data = new byte[buffer.Length - HeaderLength];
            Buffer.BlockCopy(buffer, HeaderLength, this.Data, 0, this.Data.Length);
        }
    }
}
