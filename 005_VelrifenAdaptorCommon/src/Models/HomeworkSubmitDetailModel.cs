namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 提交作业详情
    /// </summary>
    public class HomeworkSubmitDetailModel
    {
        /// <summary>
        /// 作业提交Id
        /// </summary>
        public string incId { get; set; }
        /// <summary>
        /// 作业ID
        /// </summary>
        public string homeworkId { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string realName { get; set; }
        /// <summary>
        /// 完成作业时间
        /// </summary>
        public string statusUpdateTime { get; set; }
        /// <summary>
        /// 作业提交内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 学生作业图片
        /// </summary>
        public string[] imagePath { get; set; }
        /// <summary>
        /// 语音
        /// </summary>
        public HomeWorkVoiceModel[] voice { get; set; }
        /// <summary>
        /// 作业信息
        /// </summary>
        public HomeworkDetailModel homeworkDetail { get; set; }
    }
}
