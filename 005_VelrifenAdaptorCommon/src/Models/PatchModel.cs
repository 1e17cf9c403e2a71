namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 补丁包
    /// </summary>
    public class PatchModel
    {
        /// <summary>
        /// 补丁下载地址,为空则无补丁,下载地址含客户端版本当前版本信息传入格式/xx/yyy/yy.aaq?appVersion=yyyyy
        /// </summary>
        public string url { get; set; }
        /// <summary>
        /// 本次补丁发布说明
        /// </summary>
        public string note { get; set; }
        /// <summary>
        /// 本次补丁需下载大小
        /// </summary>
        public string size { get; set; }
        /// <summary>
        /// 当前客户端版本
        /// </summary>
        public string curVersion { get; set; }
    }
}
