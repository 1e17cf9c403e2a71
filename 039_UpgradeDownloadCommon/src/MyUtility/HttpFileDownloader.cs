/*
 * Downloads over HTTP, either into memory or into a file that resumes from a partial temporary
 * copy. Both GetFile overloads store the current request in the shared request field so Stop can
 * abort whichever download is running. Any failure, including an abort, is caught and returned as
 * null or false rather than thrown. Progress goes to IUpdateCallback.Report: a 0-1 fraction for
 * the in-memory read and a 0-100 percentage for the file read.
 */
using System;
using System.IO;
using System.Net;

namespace UpgradeDownloadCommon.MyUtility
{
    /// <summary>
    /// Http文件的字节级别和文件级别的下载
    /// 以下示例实现了一个类似迅雷的简单下载工具，文件以.leeonedownload结尾，断点续传功能不支持服务器不支持http断点续传的服务器
    /// </summary>
    public class HttpFileDownloader
    {
        /// <summary>
        /// 请求对象
        /// </summary>
        System.Net.HttpWebRequest request;
        /// <summary>
        /// 处理消息
        /// </summary>
        IUpdateCallback updateCallback;

        /// <summary>
        /// The partial file is savePath plus this suffix; savePath itself is written only by
        /// renaming the finished temp file.
        /// </summary>
        const string tempSuffix = ".leeonedownload";
        /// <param name="iUpdateCallback">处理消息回调</param>
        public HttpFileDownloader(IUpdateCallback iUpdateCallback)
        {
            this.updateCallback = iUpdateCallback;
        }

        /// <summary>
        /// 字节级的下载
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public byte[] GetFile(string url)
        {
            // Stays null when anything fails, because the catch below swallows the exception.
            byte[] bytes = null;

            request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            Stream stream = null;
            try
            {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                long fileLength = response.ContentLength;
                long tempFile = 0;
                //通过响应对象获取响应流
                stream = response.GetResponseStream();
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    byte[] buffer = new byte[1024 * 100];
                    int len = 0;
                    do
                    {
                        //通过响应流读取相应数据
                        len = stream.Read(buffer, 0, 1024 * 10);

                        //写入到指定文件
                        memoryStream.Write(buffer, 0, len);

                        //统计当前已经下载的长度
                        tempFile += len;
                        // ContentLength is -1 when the server sends no length, so progress is
                        // reported only when the length is known.
                        if (fileLength > 0)
                        {
                            //告知调用者进度 
                            updateCallback.Report(((double)tempFile) / ((double)fileLength));
                        }
                    }
                    while (len > 0);
                    bytes = memoryStream.ToArray();
                }
                stream.Close();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            return bytes;

        }

        /// <summary>
        /// 文件级别的下载，文件级是基于字节级的，具备断点续传功能
        /// </summary>
        /// <param name="url"></param>
        /// <param name="savePath"></param>
        /// <returns></returns>
        public bool GetFile(string url, string savePath)
        {
            // Set true once the whole body has been written to the temp file.
            bool bool_value = false;

            request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            Stream stream = null;
            try
            {
                //统计当前已经下载的长度
                long tempFile = 0;

                //中转文件名
                string savePathTemp = savePath + tempSuffix;

                FileInfo fileInfo = new FileInfo(savePathTemp);
                if (fileInfo.Exists)
                {
                    // The resume point is the size of an existing temp file and is sent as the
                    // Range start; zero requests the whole body.
                    tempFile = fileInfo.Length;
                }
                //从什么位置开始下载（服务器下载是以字节为单位进行的）
                request.AddRange(tempFile);

                //创建发出到服务器的请求对象
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                // 服务器没有按范围返回时从头下载
                if (response.StatusCode != HttpStatusCode.PartialContent)
                {
                    // A reply other than 206 carries the whole file, so the count restarts and
                    // File.Create truncates the temp file; otherwise the file is opened and
                    // written from its end.
                    tempFile = 0;
                }
                //获取文件大小
                long fileLength = tempFile + response.ContentLength;

                //通过响应对象获取响应流
                stream = response.GetResponseStream();

                DirectoryInfo dirinfo = new DirectoryInfo(Path.GetDirectoryName(savePath));
                if (!dirinfo.Exists)
                {
                    dirinfo.Create();
                }
                //指定下载文件
                //               文件存在且已经有部分文件下载了  文件不存在
                using (FileStream fileStream = tempFile > 0 ? File.Open(savePathTemp, FileMode.Open) : File.Create(savePathTemp))
                {
                    //将指针指向文件末尾，也就是接着下载数据
                    fileStream.Position = fileStream.Length;

                    byte[] buffer = new byte[1024 * 100];
                    int len = 0;
                    do
                    {
                        //通过响应流读取相应数据
                        len = stream.Read(buffer, 0, 1024 * 10);

                        //写入到指定文件
                        fileStream.Write(buffer, 0, len);

                        //统计当前已经下载的长度
                        tempFile += len;
                        // The percentage counts resumed plus newly read bytes: with 4000 bytes on
                        // disk and a ContentLength of 6000, fileLength is 10000, and after 1000
                        // more bytes the report is 50.
                        if (fileLength > 0)
                        {
                            //告知调用者进度 
                            updateCallback.Report(tempFile * 100d / fileLength);
                        }
                    }
                    while (len > 0);
                    bool_value = true;
                }
                stream.Close();
                if (bool_value)
                {
                    if (File.Exists(savePathTemp))
                    {
                        // The old file is deleted first because File.Move does not overwrite;
                        // File.Delete does nothing when the file is absent.
                        File.Delete(savePath);
                        File.Move(savePathTemp, savePath);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            return bool_value;

        }

        /// <summary>
        /// 中断任意的下载
        /// </summary>
        public void Stop()
        {
            if (request != null)
            {
                try
                {
                    // The abort makes the running GetFile fail inside its try, so it returns null
                    // or false.
                    request.Abort();
                }
                catch
                {
                }
                request = null;
            }
        }
    }

}
