namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 直播通知
    /// </summary>
    public class NoticeLiveModel
    {
        public string id { get; set; }
        public string title { get; set; }
        public string url { get; set; }
        public string time { get; set; }
        public string createTime { get; set; }
    }
}
