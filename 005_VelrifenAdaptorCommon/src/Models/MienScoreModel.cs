namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 风采分数
    /// </summary>
    public class MienScoreModel
    {
        /// <summary>
        /// 分数
        /// </summary>
        public string score { get; set; }
        /// <summary>
        /// 风采id
        /// </summary>
        public string mienId { get; set; }
        /// <summary>
        /// 风采名
        /// </summary>
        public string mienName { get; set; }
    }
}
