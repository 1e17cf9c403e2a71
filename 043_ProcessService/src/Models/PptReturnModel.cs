using System;
using System.Runtime.Serialization;

namespace ProcessService.Models
{
    /// <summary>
    /// The show the helper started: slide images go to {saveCatalog}\{Md5}\{n}.jpg.
    /// </summary>
    [DataContract]
    public class PptReturnModel
    {
        /// <summary>
        /// Names this show in OnSlideSelectionChanged and OnSlideShowEnd.
        /// </summary>
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public bool IsWps { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public string Md5 { get; set; }

        [DataMember]
        public int SlideCount { get; set; }

        [DataMember]
        public Single Width { get; set; }

        [DataMember]
        public Single Height { get; set; }

        /// <summary>
        /// 1-based slide the show started on.
        /// </summary>
        [DataMember]
        public int StartNumber { get; set; }
    }
}
