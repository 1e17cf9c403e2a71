namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 备课所关联答案model
    /// </summary>
    public class PreparationLessonAnswerModel
    {
        /// <summary>
        /// id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 题数
        /// </summary>
        public string queationNum { get; set; }
        /// <summary>
        /// 起始题号
        /// </summary>
        public string startNo { get; set; }
        /// <summary>
        /// 结束题号
        /// </summary>
        public string endNo { get; set; }
        /// <summary>
        /// 题目类型
        /// </summary>
        public string questionType { get; set; }
        /// <summary>
        /// 题目满分
        /// </summary>
        public string questionScore { get; set; }
        /// <summary>
        /// 答案带顿号
        /// </summary>
        public string answerGroup { get; set; }
        /// <summary>
        /// 选项字母
        /// </summary>
        public string optionNum { get; set; }
    }
}
