namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 风采列表
    /// </summary>
    public class MienSyncModel
    {
        /// <summary>
        /// 类别列表
        /// </summary>
        public MienCategoryModel[] categoryList { get; set; }
        /// <summary>
        /// 风采列表
        /// </summary>
        public MienModel[] mienList { get; set; }
        /// <summary>
        /// 学生列表信息
        /// </summary>
        public MienStudentModel[] studentList { get; set; }
    }
}
