/*
 * What AudioConvertPlayer plays and whom it tells: the file to play, and the callbacks for the
 * start (with the total length), the progress (with the current position) and the stop.
 */
using System;

namespace AudioUtility
{
    /// <summary>
    /// 音频播放参数
    /// </summary>
    public interface IAudioArg
    {
        /// <summary>
        /// 本地音频文件全路径
        /// </summary>
        string FileFullName { get; set; }

        /// <summary>
        /// 开始播放，参数为总时长
        /// </summary>
        void OnStarted(TimeSpan totalTime);

        /// <summary>
        /// 播放中，参数为当前位置；由后台线程调用
        /// </summary>
        void OnPlaying(TimeSpan currentTime);

        /// <summary>
        /// 停止播放（调用 Stop、载入新文件或播放结束）
        /// </summary>
        void OnStoped();
    }
}
