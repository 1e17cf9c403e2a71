namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 考勤时间及考勤点
    /// </summary>
    public class AttendanceMomentModel
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public string startTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string endTime { get; set; }
        /// <summary>
        /// 考勤点
        /// </summary>
        public string type { get; set; }
    }
}
