namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 上传激活记录
    /// </summary>
    public class RegisterLogModel
    {
        private string id { get; set; }
        private string registerCode { get; set; }
        private string status { get; set; }
        private string provience { get; set; }
        private string city { get; set; }
        private string activatedTime { get; set; }
        private string ip { get; set; }
    }
}
