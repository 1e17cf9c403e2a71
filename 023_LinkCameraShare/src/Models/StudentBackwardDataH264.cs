namespace Link.CameraShare.Models
{
    /// <summary>
    /// 一帧待显示的数据:H.264解码后的YV12图像(带宽高),或JPEG字节(宽高为0),以及手机的方向
    /// </summary>
    public class StudentBackwardDataH264
    {
        public byte Direction { get; set; }

        public byte[] Data { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
