using System.Collections.Generic;

namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 书本数据
    /// </summary>
    public class BookDataModel
    {
        /// <summary>
        /// Head
        /// </summary>
        public BookHeadModel head { get; set; }
        /// <summary>
        /// 章节列表
        /// </summary>
        public List<BookChapterModel> tree { get; set; }
    }
    /// <summary>
    /// 书本Head
    /// </summary>
    public class BookHeadModel
    {
        /// <summary>
        /// 书本id
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 书本名称
        /// </summary>
        public string name { get; set; }
    }
}
