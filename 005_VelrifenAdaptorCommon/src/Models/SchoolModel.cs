namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 学校
    /// </summary>
    public class SchoolModel
    {
        /// <summary>
        /// 学校Id
        /// </summary>
        public string schoolId { get; set; }
        /// <summary>
        /// 名
        /// </summary>
        public string name { get; set; }
    }
}
