namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 备课详情
    /// </summary>
    public class PreparationLessonFileDataModel
    {
        /// <summary>
        /// 文件信息
        /// </summary>
        public PreparationLessonFileModel file { get; set; }
        /// <summary>
        /// 文件包含答案
        /// </summary>
        public PreparationLessonAnswerModel[] answers { get; set; }
    }
}
