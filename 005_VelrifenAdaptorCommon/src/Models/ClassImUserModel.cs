namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 班牌绑定的班级及其IM账号
    /// </summary>
    public class ClassImUserModel
    {
        public string classId { get; set; }
        public string name { get; set; }
        public string rowNum { get; set; }
        public string columnNum { get; set; }
        public string deviceId { get; set; }
        public string deviceName { get; set; }
        public string userName { get; set; }
        public string password { get; set; }
    }
}
