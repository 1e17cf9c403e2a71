namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 作业学生模型
    /// </summary>
    public class HomeworkStudentModel
    {
        /// <summary>
        /// 作业状态
        /// </summary>
        /// <remarks>
        /// 1	已发布
        /// 2	已提交
        /// 3	已点评
        /// 4	已收回
        /// 5	已撤销
        /// </remarks>
        public string status { get; set; }
        /// <summary>
        /// 作业ID
        /// </summary>
        public string homeworkId { get; set; }
        /// <summary>
        /// 作业提交ID
        /// </summary>
        public string incId { get; set; }
        /// <summary>
        /// 科目Id
        /// </summary>
        public string subjectId { get; set; }
        /// <summary>
        /// 作业点评时间点
        /// </summary>
        public string commentTime { get; set; }
        /// <summary>
        /// 科目图标
        /// </summary>
        public string subjectUrl { get; set; }
        /// <summary>
        /// 科目名称
        /// </summary>
        public string subjectName { get; set; }
        /// <summary>
        /// 作业结束时间
        /// </summary>
        public string endTime { get; set; }
        /// <summary>
        /// 作业发布者
        /// </summary>
        public string publisherName { get; set; }
        /// <summary>
        /// 作业内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 作业是否结束
        /// </summary>
        public string isEnd { get; set; }
        /// <summary>
        /// 作业是否点评
        /// </summary>
        public string isComment { get; set; }
    }
}
