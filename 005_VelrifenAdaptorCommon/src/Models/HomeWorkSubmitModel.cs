namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 查看学生完成作业状态列表
    /// </summary>
    public class HomeWorkSubmitModel
    {
        /// <summary>
        /// 已完成
        /// </summary>
        public HomeWorkSubmitStatusModel[] complete { get; set; }
        /// <summary>
        /// 未完成
        /// </summary>
        public HomeWorkSubmitStatusModel[] notComplete { get; set; }
    }
}
