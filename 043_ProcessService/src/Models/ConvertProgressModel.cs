using System;
using System.Runtime.Serialization;

namespace ProcessService.Models
{
    /// <summary>
    /// A conversion report from the helper: interim (IsEnd false) while the job runs, then one final
    /// report with the outcome.
    /// </summary>
    [DataContract]
    public class ConvertProgressModel
    {
        [DataMember]
        public Guid ID { get; set; }

        [DataMember]
        public bool IsEnd { get; set; }

        [DataMember]
        public bool Success { get; set; }
    }
}
