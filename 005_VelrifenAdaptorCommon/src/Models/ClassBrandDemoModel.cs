namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 班级口号内容
    /// </summary>
    public class ClassBrandDemoModel
    {
        /// <summary>
        /// 班级id
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 班级名
        /// </summary>
        public string className { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 班级Id
        /// </summary>
        public string classId { get; set; }
    }
}
