namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 学区
    /// JSON
    /// </summary>
    public class SchoolZoneModel
    {
        /// <summary>
        /// 学区ID
        /// </summary>
        public string schoolZoneId { get; set; }
        /// <summary>
        /// 学校ID
        /// </summary>
        public string schoolId { get; set; }
        /// <summary>
        /// 学区名
        /// </summary>
        public string schoolZoneName { get; set; }
    }
}
