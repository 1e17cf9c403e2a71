namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 风采类别
    /// </summary>
    public class MienCategoryModel
    {
        /// <summary>
        /// id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 播放排序
        /// </summary>
        public string sort { get; set; }
    }
}
