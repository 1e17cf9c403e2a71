namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 用户
    /// </summary>
    public class UserModel
    {
        public string userId { get; set; }
        public string realName { get; set; }
        public string imId { get; set; }
        public string portrait { get; set; }
        public string userName { get; set; }
        public string password { get; set; }
        public string schoolId { get; set; }
    }
}
