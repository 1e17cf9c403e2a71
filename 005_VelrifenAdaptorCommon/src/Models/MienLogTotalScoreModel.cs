namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 综合分
    /// </summary>
    public class MienLogTotalScoreModel
    {
        public string totalScore { get; set; }
        /// <summary>
        /// 加分总计
        /// </summary>
        public string addScore { get; set; }
        public string subScore { get; set; }
    }
}
