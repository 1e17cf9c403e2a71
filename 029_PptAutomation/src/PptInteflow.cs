/*
 * Plain data carriers passed between the drivers and their callers (start, error and query
 * records), plus the signatures of the three base-class events.
 */
using System;

namespace PptAutomation
{
    // ppt start description
    public class PptStartDescription
    {
        public string FullName { get; set; }

        /// <summary>
        /// Hex MD5 of the file, or a 32-digit GUID string when no file exists. ConvertPPt uses it
        /// as the name of the image subfolder.
        /// </summary>
        public string Md5 { get; set; }

        public int SlideCount { get; set; }

        /// <summary>
        /// Slide size from PageSetup. It stays 0 when it can't be read.
        /// </summary>
        public Single Width { get; set; }

        public Single Height { get; set; }
    }

    // ppt run error description
    public class PptErrorDescription
    {
        public bool IsWps { get; set; }

        public string Msg { get; set; }
    }

    // ppt query description
    public class PptQueryDescription
    {
        /// <summary>
        /// 是否是金山
        /// </summary>
        public Nullable<bool> IsWps { get; set; }

        /// <summary>
        /// ppt全路径
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// ppt页码，-1未获取到该值
        /// </summary>
        public int SlideCount { get; set; }
    }


    public delegate void SlideSelectionChangedEventHandler(int number);

    public delegate void SlideShowEndEventHandler();

    public delegate void PptErrorEventHandler(bool isWps, string msg);

}
