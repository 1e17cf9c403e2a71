namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 备课文件
    /// </summary>
    public class PreparationLessonFileModel
    {
        /// <summary>
        /// 文件id
        /// </summary>
        public int fileId { get; set; }
        /// <summary>
        /// 文件名称
        /// </summary>
        public string oldName { get; set; }
        /// <summary>
        /// 文件后缀名
        /// </summary>
        public string fileExt { get; set; }
        /// <summary>
        /// 文件类型
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 文件保存地址
        /// </summary>
        public string savePath { get; set; }
        /// <summary>
        /// 答案关联id
        /// </summary>
        public string answerIds { get; set; }
        /// <summary>
        /// 文件包含答案
        /// </summary>
        public PreparationLessonAnswerModel[] answers { get; set; }
    }
}
