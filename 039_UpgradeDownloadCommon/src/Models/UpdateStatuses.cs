namespace UpgradeDownloadCommon.Models
{
    /// <summary>
    /// 文件更新状态
    /// </summary>
    public enum UpdateStatuses
    {
        /// <summary>
        /// 正在查询文件列表
        /// </summary>
        QueryFileList,
        /// <summary>
        /// 文件验证
        /// </summary>
        Verify,
        /// <summary>
        /// 正在下载
        /// </summary>
        Download,
        /// <summary>
        /// 正在重新下载
        /// </summary>
        Redownload,
        /// <summary>
        /// 正在解压
        /// </summary>
        Decompress,
        /// <summary>
        /// 文件已经下载完成
        /// 文件移动
        /// </summary>
        Move,
        /// <summary>
        /// 控制源结束
        /// </summary>
        Completed
    }
}
