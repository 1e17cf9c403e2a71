namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 发布作业
    /// </summary>
    public class HomeWorkPublishModel
    {
        /// <summary>
        /// 作业描述
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 作业标识
        /// </summary>
        public string homeworkId { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string endTime { get; set; }
        /// <summary>
        /// 作业创建时间
        /// </summary>
        public string createTime { get; set; }
        /// <summary>
        /// 科目ID
        /// </summary>
        public string subjectId { get; set; }
        /// <summary>
        /// 科目名称
        /// </summary>
        public string subjectName { get; set; }
        /// <summary>
        /// 发布者id
        /// </summary>
        public string publisherId { get; set; }
        /// <summary>
        /// 发布者姓名
        /// </summary>
        public string publisherName { get; set; }
        /// <summary>
        /// 作业总数
        /// </summary>
        public string totalNum { get; set; }
        /// <summary>
        /// 完成数
        /// </summary>
        public string completeNum { get; set; }
        /// <summary>
        /// 图片地址
        /// </summary>
        public string[] imagePath { get; set; }
        /// <summary>
        /// 科目图标
        /// </summary>
        public string iconImage { get; set; }
        /// <summary>
        /// 图片地址
        /// </summary>
        public string[] imageThumbPath { get; set; }
        /// <summary>
        /// 语音列表
        /// </summary>
        public HomeWorkVoiceModel[] voiceData { get; set; }
    }
}
