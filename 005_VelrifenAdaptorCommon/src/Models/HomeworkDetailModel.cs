namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 作业详情
    /// </summary>
    public class HomeworkDetailModel
    {
        /// <summary>
        /// 科目名
        /// </summary>
        public string subjectName { get; set; }
        /// <summary>
        /// 科目图标
        /// </summary>
        public string subjectUrl { get; set; }
        /// <summary>
        /// 作业结束时间时间戳
        /// </summary>
        public long endTimestamp { get; set; }
        /// <summary>
        /// 作业内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 图片路径
        /// </summary>
        public string[] imagePath { get; set; }
        /// <summary>
        /// 缩略图路径
        /// </summary>
        public string[] thumbImagePath { get; set; }
        /// <summary>
        /// 语音信息
        /// </summary>
        public HomeWorkVoiceModel[] voice { get; set; }
    }
}
