namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 风采记录结果类
    /// </summary>
    public class MienLogResultModel
    {
        /// <summary>
        /// 综合分
        /// </summary>
        public MienLogTotalScoreModel totalScore { get; set; }
        /// <summary>
        /// 记录详细
        /// </summary>
        public MienLogDetailModel[] detail { get; set; }
    }
}
