namespace Utility.LogSupport
{
    public class LogRecordInfo
    {
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 记录行数
        /// </summary>
        public long FileLines { get; set; }

        /// <summary>
        /// 文件大小。
        /// </summary>
        public long FileLength { get; set; }

        /// <summary>
        /// 文件日期。
        /// </summary>
        public string FileDate { get; set; }

        /// <summary>
        /// 文件ID（数据库主键）
        /// </summary>
        public int FileID { get; set; }
    }

    public class RecordFileInfo
    {
        /// <summary>
        /// 文件名。
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 文件ID（数据库主键）
        /// </summary>
        public int FileID { get; set; }

        /// <summary>
        /// 文件日期。
        /// </summary>
        public string FileDate { get; set; }
    }
}
