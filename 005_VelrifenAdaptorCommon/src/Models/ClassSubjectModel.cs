namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 班级科目模型
    /// </summary>
    public class ClassSubjectModel
    {
        /// <summary>
        /// 科目
        /// </summary>
        public string subject { get; set; }
        /// <summary>
        /// 科目名称
        /// </summary>
        public string subjectName { get; set; }
        /// <summary>
        /// 科目老师
        /// </summary>
        public UserModel[] teacherList { get; set; }
    }
}
