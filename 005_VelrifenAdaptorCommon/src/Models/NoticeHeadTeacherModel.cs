namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 班主任通知
    /// </summary>
    public class NoticeHeadTeacherModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 班级id
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// 班主任ID
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 班主任通知内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 时间戳
        /// </summary>
        public string timestamp { get; set; }
    }
}
