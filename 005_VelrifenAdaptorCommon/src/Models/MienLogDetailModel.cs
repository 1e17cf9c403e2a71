namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 风采
    /// </summary>
    public class MienLogDetailModel
    {
        /// <summary>
        /// id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 学生Id
        /// </summary>
        public string studentId { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { get; set; }
        /// <summary>
        /// 老师Id
        /// </summary>
        public string teacherId { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public string dataType { get; set; }
        /// <summary>
        /// 老师姓名
        /// </summary>
        public string teacherName { get; set; }
        /// <summary>
        /// 风采名
        /// </summary>
        public string mienName { get; set; }
        /// <summary>
        /// 类型名称
        /// </summary>
        public string categoryName { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string pic { get; set; }
        /// <summary>
        /// 分数
        /// </summary>
        public string score { get; set; }
        /// <summary>
        /// 语音列表
        /// </summary>
        public MienVoiceModel[] voice { get; set; }
        /// <summary>
        /// 风采内容
        /// </summary>
        public string content { get; set; }
    }
}
