namespace Velrifen.Adaptor.Common.Models
{
    public class RecordScreenBlockNumModel
    {
        public string upBlockNum { get; set; }
    }
}
