namespace Link.Infrastructure.Models
{
    /// <summary>
    /// 登录状态,名称即HTTP回复中的字段名
    /// </summary>
    public class LoginStateModel
    {
        public bool logined { get; set; }

        public bool hasSelectClass { get; set; }

        public bool hasSelectPreparation { get; set; }

        public bool isClassSelecting { get; set; }

        public bool isPreparationSelecting { get; set; }
    }
}
