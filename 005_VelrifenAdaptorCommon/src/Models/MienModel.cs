namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 风貌评分项
    /// </summary>
    public class MienModel
    {
        public string id { get; set; }
        public string name { get; set; }
        public string categoryId { get; set; }
        public string pic { get; set; }
        public string score { get; set; }
        public string sort { get; set; }
    }
}
