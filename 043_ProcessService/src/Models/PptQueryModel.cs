using System;
using System.Runtime.Serialization;

namespace ProcessService.Models
{
    /// <summary>
    /// An open presentation.
    /// </summary>
    [DataContract]
    public class PptQueryModel
    {
        /// <summary>
        /// null when the owning program is unknown.
        /// </summary>
        [DataMember]
        public Nullable<bool> IsWps { get; set; }

        [DataMember]
        public string FullName { get; set; }

        /// <summary>
        /// -1 when unknown.
        /// </summary>
        [DataMember]
        public int SlideCount { get; set; }
    }
}
