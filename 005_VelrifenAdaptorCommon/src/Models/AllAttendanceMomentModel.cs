namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 考勤时间及考勤点类
    /// </summary>
    public class AllAttendanceMomentModel
    {
        /// <summary>
        /// 早
        /// </summary>
        public AttendanceMomentModel morning { get; set; }
        /// <summary>
        /// 晚
        /// </summary>
        public AttendanceMomentModel night { get; set; }
        /// <summary>
        /// 下午进校
        /// </summary>
        public AttendanceMomentModel afternoonIn { get; set; }
        /// <summary>
        /// 下午出校
        /// </summary>
        public AttendanceMomentModel afternoonOut { get; set; }
    }
}
