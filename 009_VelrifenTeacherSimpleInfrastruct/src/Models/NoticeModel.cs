namespace Velrifen.TeacherSimple.Infrastructure.Models
{
    /// <summary>
    /// A class notice as VideoPushEvent carries it (the launcher copies it from its NoticeInfo).
    /// </summary>
    public class NoticeModel
    {
        public string BrandDeviceID { get; set; }

        public int ClassID { get; set; }

        public long LocalTime { get; set; }

        public string Msg { get; set; }

        public string MsgID { get; set; }

        public int MsgType { get; set; }

        public long TimeSpan { get; set; }
    }
}
