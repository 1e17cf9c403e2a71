namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 班级
    /// </summary>
    public class ClassModel
    {
        /// <summary>
        /// 年级
        /// </summary>
        public string grade { get; set; }
        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// 班级名
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 班级号
        /// </summary>
        public string classNumber { get; set; }
        /// <summary>
        /// 入学年份
        /// </summary>
        public string gradeYear { get; set; }
        /// <summary>
        /// 学校ID
        /// </summary>
        public string schoolId { get; set; }
        /// <summary>
        /// 座位行数
        /// </summary>
        public string rowNum { get; set; }
        /// <summary>
        /// 座位列数
        /// </summary>
        public string columnNum { get; set; }
    }
}
