namespace UpgradeDownloadCommon.Models
{
    public class FileConfig
    {
        /// <summary>
        /// 文件目录 相对路径 在根目录下 为 ""
        /// </summary>
        public string Catalog { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 文件MD5
        /// </summary>
        public string MD5 { get; set; }

        /// <summary>
        /// 压缩文件MD5
        /// </summary>
        public string CompressMD5 { get; set; }

        /// <summary>
        /// 压缩文件大小
        /// </summary>
        public int CompressSize { get; set; }
    }
}
