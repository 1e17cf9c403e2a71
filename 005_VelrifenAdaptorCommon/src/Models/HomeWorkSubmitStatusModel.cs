namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 作业提交状态
    /// </summary>
    public class HomeWorkSubmitStatusModel
    {
        /// <summary>
        /// 作业提交id
        /// </summary>
        public string incId { get; set; }
        /// <summary>
        /// 用户Id
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 学生姓名
        /// </summary>
        public string realName { get; set; }
        /// <summary>
        /// 是否已提醒
        /// </summary>
        public string isRemind { get; set; }
        /// <summary>
        /// 作业状态
        /// </summary>
        //1	已发布
        //2	已提交
        //3	已点评
        //4	已收回
        //5	已撤销
        //6	已确认
        public string status { get; set; }
        /// <summary>
        /// 状态更新时间
        /// </summary>
        public string statusUpdateTime { get; set; }
        /// <summary>
        /// 状态信息
        /// </summary>
        public string statusInfo { get; set; }
    }
}
