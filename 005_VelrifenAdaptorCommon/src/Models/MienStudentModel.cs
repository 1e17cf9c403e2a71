namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 风采学生
    /// </summary>
    public class MienStudentModel
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 班级Id
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string realName { get; set; }
        /// <summary>
        /// 头像 本地地址
        /// </summary>
        public string portrait { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public string sex { get; set; }
        /// <summary>
        /// 总分
        /// </summary>
        public string totalScore { get; set; }
        /// <summary>
        /// 风采分类数据
        /// </summary>
        public MienScoreModel[] mienScore { get; set; }
    }
}
