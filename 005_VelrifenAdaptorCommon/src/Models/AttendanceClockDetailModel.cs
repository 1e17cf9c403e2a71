namespace Velrifen.Adaptor.Common.Models
{
    public class AttendanceClockDetailModel
    {
        /// <summary>
        /// 用户id
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 打卡时间
        /// </summary>
        public string time { get; set; }
        /// <summary>
        /// 考勤点
        /// </summary>
        public string clockType { get; set; }
        /// <summary>
        /// 是否正常
        /// </summary>
        public string normal { get; set; }
    }
}
