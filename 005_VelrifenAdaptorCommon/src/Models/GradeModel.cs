namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 年级
    /// </summary>
    public class GradeModel
    {
        /// <summary>
        /// 年级
        /// </summary>
        public string grade { get; set; }
        /// <summary>
        /// 学校ID
        /// </summary>
        public string schoolId { get; set; }
        /// <summary>
        /// 学区ID
        /// </summary>
        public string schoolZoneId { get; set; }
        /// <summary>
        /// 年级名
        /// </summary>
        public string gradeName { get; set; }
    }
}
