namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 考勤结果类
    /// </summary>
    public class AttendanceResultModel
    {
        /// <summary>
        /// 考勤日期
        /// </summary>
        public string date { get; set; }
        /// <summary>
        /// 考勤结果
        /// </summary>
        public AttendanceResultUserModel[] list { get; set; }
    }

    public class AttendanceResultUserModel
    {
        /// <summary>
        /// 考勤详情
        /// </summary>
        public AttendanceResultDetailModel[] clockDetail { get; set; }
        /// <summary>
        /// 学生Id
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string realName { get; set; }
        /// <summary>
        /// 班级名
        /// </summary>
        public string zoneName { get; set; }
    }
}
