namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 版本消息model
    /// </summary>
    public class VersionModel
    {
        /// <summary>
        /// 版本号
        /// </summary>
        public string appVersion { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string url { get; set; }
        /// <summary>
        /// 版本描述
        /// </summary>
        public string note { get; set; }
    }
}
