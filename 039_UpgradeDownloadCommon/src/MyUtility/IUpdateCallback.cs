using System;
using UpgradeDownloadCommon.Models;

namespace UpgradeDownloadCommon.MyUtility
{
    /// <summary>
    /// 更新的过程消息
    /// </summary>
    public interface IUpdateCallback
    {
        /// <summary>
        /// 更新进度
        /// </summary>
        /// <param name="value"></param>
        void Report(double value);

        /// <summary>
        /// 消息
        /// </summary>
        /// <param name="currentCount"></param>
        /// <param name="totalCount"></param>
        /// <param name="fileConfig"></param>
        /// <param name="updateStatus"></param>
        void OnMessage(int currentCount, int totalCount, FileConfig fileConfig, UpdateStatuses updateStatus);

        /// <summary>
        /// 错误消息
        /// </summary>
        /// <param name="ex"></param>
        void OnError(Exception ex);

        /// <summary>
        /// 获取最大值 单进度 最好设置为 0-100 界面显示更方便
        /// </summary>
        /// <param name="max"></param>
        void OnMax(double max);
    }
}
