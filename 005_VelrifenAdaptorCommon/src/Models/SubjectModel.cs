namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 科目
    /// </summary>
    public class SubjectModel
    {
        /// <summary>
        /// 科目id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 科目名称
        /// </summary>
        public string title { get; set; }
    }
}
