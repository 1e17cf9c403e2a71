/*
 * Queues and runs HTTP file downloads on their own threads, with at most a configured number
 * running at once, and reports state changes and progress through DownloadEvent. Download either
 * starts a thread running Down or appends the save path to a first-in-first-out wait queue. Down
 * runs HttpGetFile, then, under the shared lock, removes its own entry and starts the oldest
 * waiting item. Bytes go to the save path plus a suffix, and that file is renamed to the save path
 * only after the body has been fully read. Start must be called first, because the read loop stops
 * at once while the downloader is not started; Stop aborts active downloads and clears both
 * queues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net;
using System.IO;
using System.ComponentModel.DataAnnotations;

namespace HttpCommon.FileDownload
{
    /// <summary>
    /// 下载状态
    /// </summary>
    public enum DownLoadStatuses
    {
        [Display(Name = "未知")]
        None = 0,
        [Display(Name = "已下载")]
        IsExist = 1,
        [Display(Name = "等待下载")]
        IsDownWaiting = 2,
        [Display(Name = "准备下载")]
        IsDownBegin = 3,
        [Display(Name = "正在下载")]
        IsDownloading = 4,
        [Display(Name = "下载完成")]
        IsDownCompleted = 5,
        [Display(Name = "下载错误")]
        IsDownError = 6,
        [Display(Name = "取消下载")]
        IsDownCancel = 7,
    }
    /// <summary>
    /// 下载事件
    /// </summary>
    /// <param name="savePath">保存路径</param>
    /// <param name="url">下载连接</param>
    /// <param name="status">状态</param>
    /// <param name="downloadCount">已下载大小</param>
    /// <param name="totalCount">总大小</param>
    public delegate void DownloadEventHandler(string savePath, string url, DownLoadStatuses status, long downloadCount, long totalCount);
    /// <summary>
    /// 下载模型
    /// </summary>
    class DownloadModel
    {
        /// <summary>
        /// 保存路径
        /// </summary>
        internal string SavePath { get; set; }
        /// <summary>
        /// url
        /// </summary>
        internal string Url { get; set; }
        /// <summary>
        /// 请求
        /// </summary>
        internal HttpWebRequest Request { get; set; }
        /// <summary>
        /// 线程
        /// </summary>
        internal Thread DownloadThread { get; set; }
        /// <summary>
        /// Number of attempts HttpGetFile makes. A value below 1 means no request is sent and no
        /// completion event is raised.
        /// </summary>
        internal int TryCount { get; set; }
        /// <summary>
        /// 是否取消
        /// </summary>
        internal bool IsCancel { get; set; }
    }
    public class FileDownloader
    {
        #region 字段
        /// <summary>
        /// Written under locker but read without it in Down and in the read loop. While false, any
        /// transfer stops at its next read.
        /// </summary>
        private bool isStarted;
        /// <summary>
        /// When true, a leftover temp file survives errors, and the next attempt resumes from its
        /// length. When false, each attempt starts from byte 0 and a failed attempt deletes the
        /// temp file.
        /// </summary>
        private bool supportContinue = false;//是否支持接着下载
        /// <summary>
        /// Keeps the arrival order of waiting save paths, while waits maps each path to its model.
        /// Every add or remove is applied to both.
        /// </summary>
        private List<string> waitQueue = new List<string>();
        private Dictionary<string, DownloadModel> waits = new Dictionary<string, DownloadModel>();
        /// <summary>
        /// Active downloads keyed by save path, so a second request for the same path is ignored
        /// while the first is running.
        /// </summary>
        private Dictionary<string, DownloadModel> downloads = new Dictionary<string, DownloadModel>();
        private readonly object locker = new object();
        /// <summary>
        /// Partial data is written to savePath plus this suffix and moved onto savePath only after
        /// a complete read.
        /// </summary>
        private const string tempSuffix = ".leeonedownload";
        #endregion

        #region 属性
        /// <summary>
        /// 下载任务线程数
        /// </summary>
        private int downloadCount = 5;

        #endregion

        #region 构造
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="threadCount">线程数</param>
        /// <param name="supportContinue">是否支持查找是否有下载的文件</param>
        public FileDownloader(int threadCount = 5, bool supportContinue = false)
        {
            // Limit on active downloads. With 0 or a negative value the check in Download never
            // passes, so every request waits and none ever starts.
            downloadCount = threadCount;
            this.supportContinue = supportContinue;
        }
        #endregion

        /// <summary>
        /// 下载事件
        /// </summary>
        public event DownloadEventHandler DownloadEvent;
        #region 开始下载工作
        /// <summary>
        /// 开始下载工作
        /// </summary>
        public bool Start()
        {
            // Idempotent, and it always ends with isStarted true, so the return value is always
            // true.
            lock (locker)
            {
                if (!isStarted)
                {
                    isStarted = true;
                }
            }
            return isStarted;
        }
        /// <summary>
        /// 结束下载工作
        /// </summary>
        public void Stop()
        {
            lock (locker)
            {
                if (isStarted)
                {
                    // Cleared before stopping threads, so each read loop exits at its next check
                    // and Down skips its locked block. That skip is what lets the join below wait
                    // while this lock is held.
                    isStarted = false;
                    foreach (var item in downloads.Values.ToList())
                    {
                        // Joins each thread for at most 10 seconds.
                        DownStop(item);
                    }
                    // Queued entries are dropped without any event being raised.
                    downloads.Clear();
                    waitQueue.Clear();
                    waits.Clear();
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs the handler on the calling thread, which for progress, completion and error events
        /// is a download thread rather than the thread that called Download.
        /// </summary>
        private void OnDownload(string savePath, string url, DownLoadStatuses status, long downloadCount, long totalCount)
        {
            if (DownloadEvent != null)
            {
                DownloadEvent(savePath, url, status, downloadCount, totalCount);
            }
        }
        #region 取消下载
        /// <summary>
        /// 取消下载
        /// </summary>
        /// <param name="savePath">保存路径</param>
        /// <param name="url">下载地址</param>
        public void Cancel(string savePath, string url)
        {
            lock (locker)
            {

                // The cancel event carries the bytes already on disk, taken from the final file or
                // else the temp file, with a total of 0.
                long downloadCount = 0;
                FileInfo downloadFile = new FileInfo(savePath);
                string tempPath = savePath + tempSuffix;
                if (downloadFile.Exists)
                {
                    downloadCount = downloadFile.Length;
                }
                else
                {
                    downloadFile = new FileInfo(tempPath);
                    if (downloadFile.Exists)
                    {
                        downloadCount = downloadFile.Length;
                    }
                }
                if (downloads.ContainsKey(savePath))
                {
                    var downloadInfo = downloads[savePath];
                    // The thread is not joined. After the abort it exits on its own, and because
                    // isStarted is still true it starts the next waiting item.
                    DownStop(downloadInfo, false);
                    downloads.Remove(savePath);
                    OnDownload(savePath, url, DownLoadStatuses.IsDownCancel, downloadCount, 0);
                    return;
                }
                // A waiting item has no thread or request yet, so dropping it from both
                // collections is enough.
                if (waits.ContainsKey(savePath))
                {
                    waitQueue.Remove(savePath);
                    waits.Remove(savePath);
                    OnDownload(savePath, url, DownLoadStatuses.IsDownCancel, downloadCount, 0);
                    return;
                }
            }
        }
        #endregion

        private void DownStop(DownloadModel d, bool join = true)
        {
            try
            {
                // Makes the read loop and the retry loop exit at their next check.
                d.IsCancel = true;
                if (d.Request != null)
                {
                    // Aborting makes a blocked GetResponse or Read throw, which HttpGetFile
                    // catches and, because IsCancel is set, does not report as an error.
                    d.Request.Abort();
                    d.Request = null;
                }
            }
            finally
            {

                //在锁内等待会与下载线程结束时的加锁互等
                if (join && d.DownloadThread != null)
                {
                    d.DownloadThread.Join(10000);
                }
            }

        }
        #region 下载指定URL到保存路径中
        /// <summary>
        /// 下载指定URL到保存路径中
        /// </summary>
        /// <param name="savePath">保存的路径</param>
        /// <param name="url">下载连接</param>
        /// <param name="tryCount">尞试下载的次数</param>
        public void Download(string savePath, string url, int tryCount = 1)
        {
            lock (locker)
            {
                // Rejected with an error event whose counts are both 0.
                if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(savePath))
                {
                    OnDownload(savePath, url, DownLoadStatuses.IsDownError, 0, 0);
                    return;
                }
                // Already running: the call is ignored without an event.
                if (downloads.ContainsKey(savePath))
                {
                    return;
                }
                if (waits.ContainsKey(savePath))
                {
                    // Already queued: the waiting status is repeated with the size currently on
                    // disk.
                    long downloadCount = 0; ;
                    FileInfo downloadFile = new FileInfo(savePath);
                    string tempPath = savePath + tempSuffix;
                    if (downloadFile.Exists)
                    {
                        downloadCount = downloadFile.Length;
                    }
                    else
                    {
                        downloadFile = new FileInfo(tempPath);
                        if (downloadFile.Exists)
                        {
                            downloadCount = downloadFile.Length;
                        }
                    }
                    OnDownload(savePath, url, DownLoadStatuses.IsDownWaiting, downloadCount: downloadCount, totalCount: 0);
                    return;
                }
                // A finished file is reported as existing, with its length as both counts, and no
                // request is sent.
                if (File.Exists(savePath))
                {
                    FileInfo fileInfo = new FileInfo(savePath);
                    OnDownload(savePath, url, DownLoadStatuses.IsExist, fileInfo.Length, fileInfo.Length);
                    return;
                }
                DownloadModel d;
                if (downloads.Count < downloadCount)
                {
                    d = new DownloadModel();
                    d.SavePath = savePath;
                    d.TryCount = tryCount;
                    d.Url = url;
                    // The thread receives the model through Start. The model is added to downloads
                    // first, so the thread's later Remove finds it.
                    d.DownloadThread = new Thread(Down);
                    downloads.Add(savePath, d);
                    d.DownloadThread.Start(d);
                }
                else
                {
                    d = new DownloadModel();
                    d.SavePath = savePath;
                    d.TryCount = tryCount;
                    d.Url = url;
                    OnDownload(d.SavePath, d.Url, DownLoadStatuses.IsDownWaiting, 0, 0);
                    waitQueue.Add(savePath);
                    waits.Add(savePath, d);
                }

            }
        }
        #endregion

        #region 下载工作
        /// <summary>
        /// 下载工作
        /// </summary>
        private void Down(object obj)
        {
            DownloadModel downLoadModel = obj as DownloadModel;
            var b = false;
            try
            {
                b = HttpGetFile(downLoadModel);
            }
            catch { }
            if (b)
            {
                FileInfo fileInfo = new FileInfo(downLoadModel.SavePath);
                OnDownload(downLoadModel.SavePath, downLoadModel.Url, DownLoadStatuses.IsDownCompleted, fileInfo.Length, fileInfo.Length);
            }
            // After Stop the collections are already cleared, so there is nothing to remove and no
            // queued item is started.
            if (isStarted)
            {
                lock (locker)
                {
                    downloads.Remove(downLoadModel.SavePath);
                    if (waits.Count > 0)
                    {
                        // Takes the oldest queued path. Each finishing thread starts at most one,
                        // which keeps the active count at the limit.
                        var savePath = waitQueue[0];
                        waitQueue.RemoveAt(0);
                        var nextDown = waits[savePath];
                        waits.Remove(savePath);

                        nextDown.DownloadThread = new Thread(Down);
                        downloads.Add(savePath, nextDown);
                        nextDown.DownloadThread.Start(nextDown);
                    }
                }
            }
        }
        #endregion

        #region 下载文件
        /// <summary>
        /// 下载文件
        /// </summary>
        private bool HttpGetFile(DownloadModel downLoadModel)
        {
            bool blRes = false;
            int tryCount = 0;
            // Retries until a full read succeeds, the download is cancelled, or TryCount attempts
            // have been made; with TryCount 3, for example, at most three requests are sent.
            while (!blRes && !downLoadModel.IsCancel && downLoadModel.TryCount > tryCount)
            {
                tryCount++;
                // A new request is made for each attempt and stored on the model so DownStop can
                // abort it.
                downLoadModel.Request = WebRequest.Create(downLoadModel.Url) as HttpWebRequest;
                downLoadModel.Request.Method = "GET";
                Stream stream = null;
                //已接收的字节数
                long stratPos = 0;
                //获取文件的总字节数
                long totalBytes = 0;
                //创建临时文件的路径，两个之和的大小才等于该文件的大小
                string tempPath = downLoadModel.SavePath + tempSuffix;
                if (supportContinue) //检查是否已经存在该文件
                {
                    FileInfo fInfo = new FileInfo(tempPath);
                    if (fInfo.Exists)
                    {
                        // For example, a 4000-byte temp file makes the request ask for bytes from
                        // offset 4000 onward.
                        stratPos = fInfo.Length; ;
                    }
                }
                // Sends a Range header starting at stratPos, which is bytes 0 onward even when not
                // resuming.
                downLoadModel.Request.AddRange(stratPos);
                // The total is still 0 here because the response has not arrived yet.
                OnDownload(downLoadModel.SavePath, downLoadModel.Url, DownLoadStatuses.IsDownBegin, stratPos, totalBytes);
                try
                {
                    HttpWebResponse res = downLoadModel.Request.GetResponse() as HttpWebResponse;
                    //服务器没有按范围返回时从头下载
                    if (res.StatusCode != HttpStatusCode.PartialContent)
                    {
                        // A full-body 200 reply resets the offset, so File.Create below truncates
                        // the temp file instead of appending a whole body to partial data.
                        stratPos = 0;
                    }
                    // For example, 4000 bytes on disk plus a 206 reply of 6000 bytes gives a total
                    // of 10000.
                    totalBytes = stratPos + res.ContentLength;
                    stream = res.GetResponseStream();
                    //检查保存路径是否存在
                    DirectoryInfo di = new DirectoryInfo(Path.GetDirectoryName(downLoadModel.SavePath));
                    if (!di.Exists)
                    {
                        di.Create();
                    }
                    // Resuming opens the existing temp file, and starting from zero creates or
                    // truncates it.
                    using (FileStream fs = stratPos > 0 ? File.Open(tempPath, FileMode.Open) : File.Create(tempPath))
                    {
                        // Appends after the existing partial data.
                        fs.Position = fs.Length;
                        byte[] bBuffer = new byte[102400];
                        int size = 0;
                        do
                        {
                            if (!isStarted || downLoadModel.IsCancel)
                            {
                                //取消下载时已由 Cancel 通知
                                if (!downLoadModel.IsCancel)
                                {
                                    OnDownload(downLoadModel.SavePath, downLoadModel.Url, DownLoadStatuses.IsDownCancel, stratPos, totalBytes);
                                }
                                break;
                            }
                            // Progress is reported before each read with the running count. The
                            // first pass reports the start offset, and after a 10240-byte read the
                            // next pass reports start plus 10240.
                            stratPos = stratPos + size;
                            OnDownload(downLoadModel.SavePath, downLoadModel.Url, DownLoadStatuses.IsDownloading, stratPos, totalBytes);
                            // Reads at most 10240 bytes per pass. A return of 0 marks the end of
                            // the body.
                            size = stream.Read(bBuffer, 0, 10240);
                            fs.Write(bBuffer, 0, size);
                            fs.Flush();
                        } while (size > 0);
                        // Success only when the body ended, rather than when the loop broke for a
                        // stop or a cancel.
                        if (size <= 0 && isStarted && !downLoadModel.IsCancel)
                        {
                            blRes = true;
                        }
                    }
                    stream.Close();
                    if (blRes && File.Exists(tempPath))
                    {
                        // The temp file becomes the final file only after a complete read.
                        File.Move(tempPath, downLoadModel.SavePath);
                    }
                }
                catch (Exception)
                {
                    //中断请求引起的异常不是下载错误
                    if (!downLoadModel.IsCancel)
                    {
                        // Reports the offset and total reached so far.
                        OnDownload(downLoadModel.SavePath, downLoadModel.Url, DownLoadStatuses.IsDownError, stratPos, totalBytes);
                    }
                    if (!supportContinue && File.Exists(tempPath))
                    {
                        // Without resume support, a failed partial file is discarded so the next
                        // attempt starts clean.
                        File.Delete(tempPath);
                    }
                }
            }
            return blRes;
        }
        #endregion
    }
}
