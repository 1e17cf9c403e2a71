namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 考勤结果详情
    /// </summary>
    public class AttendanceResultDetailModel
    {
        /// <summary>
        /// 结果
        /// </summary>
        public string result { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public string date { get; set; }
        /// <summary>
        /// id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 考勤方式
        /// </summary>
        public string method { get; set; }
        /// <summary>
        /// 是否正常
        /// </summary>
        public string normal { get; set; }
        /// <summary>
        /// 考勤点
        /// </summary>
        public string type { get; set; }
    }
}
