/*
 * Brings local program files in line with a file list, fetching, unpacking and moving only entries
 * whose MD5 differs. Go drives the whole run. It gets a time used to sign every UpYun URL, then
 * loads the lists either remotely through HttpFileDownloader or from a local JSON file. Verify
 * drops files that are already installed and reuses zips or unpacked copies left in the download
 * directory. Remaining entries are downloaded with retries and unpacked, then the download
 * directory replaces the install directory, and MoveFile copies changed files into the execute
 * directory with one key file last. Progress, status and errors go through IUpdateCallback, and a
 * BackgroundWorker can cancel between files.
 */
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using UpgradeDownloadCommon.Models;
using Utility.EncryptSupport;

namespace UpgradeDownloadCommon.MyUtility
{
    /// <summary>
    /// 文件同步下载和服务端文件更新
    /// </summary>
    public class FileUpdater
    {
        /// <summary>
        /// Supplies the time that Go passes into every UpYun.GetUrl call.
        /// </summary>
        TimeAdaptor timeAdaptor;
        /// <summary>
        /// Built with the parameterless constructor, so every signed URL uses UpYun's default
        /// ten-minute expiry.
        /// </summary>
        UpYun upYun = new UpYun();

        public FileUpdater(TimeAdaptor _timeAdaptor)
        {
            this.timeAdaptor = _timeAdaptor;
        }

        /// <summary>
        /// 进行远程文件同步
        /// </summary>
        /// <param name="fileConfigPath">配置文件路径</param>
        /// <param name="isLocalFile">是不是本地文件</param>
        /// <param name="isUpdateProgram">是不是仅仅程序更新</param>
        /// <param name="executeFullCatalog">软件安装目录，外部存在</param>
        /// <param name="downloadFullCatalog">下载目录，如果没有将会创建</param>
        /// <param name="installFullCatalog">下载成功要覆盖的目录，目录名称不能更改</param>
        /// <param name="keyFileName">需要放在最后覆盖的文件名称</param>
        /// <param name="updateCatalog">仅更新软件文件，而不更新数据文件 标志名称</param>
        /// <param name="ftpDownloader">远程文件获取</param>
        /// <param name="updateCallback">更新的过程消息</param>
        /// <param name="backgroundWorker">外部可以取消</param>
        /// <returns></returns>
        public bool Go(string fileConfigPath, bool isLocalFile, bool isUpdateProgram, string executeFullCatalog, string downloadFullCatalog, string installFullCatalog, string keyFileName, string updateCatalog, HttpFileDownloader ftpDownloader, IUpdateCallback updateCallback, BackgroundWorker backgroundWorker)
        {
            // Starts as true and is set false only after the Completed message, so Go returns
            // false on success and true on any exception or cancellation.
            bool bRtn = true;
            // The time comes from GetFromQQ, then GetFromVelrifen, and from the local clock only
            // when both return null; it is used only to sign URLs.
            DateTime? date = timeAdaptor.GetFromQQ();
            if (!date.HasValue)
            {
                //QQ获取失败再从leeone获取
                date = timeAdaptor.GetFromVelrifen();
            }
            if (!date.HasValue)
            {
                date = DateTime.Now;
            }
            try
            {
                //确认要下载的文件
                List<FileConfig> dowloadList = new List<FileConfig>();
                // Files still to check or download: the update list entries (skipped for a
                // program-only update) followed by the file list entries.
                List<FileConfig> remoteList = new List<FileConfig>();
                int nCounter = 1;
                // Ends up holding the file list JSON, which is later written beside the files as
                // FileConfig.json.
                byte[] bytes = null;
                FileModel filemodel = null;
                updateCallback.OnMessage(0, 0, null, UpdateStatuses.QueryFileList);
                //获取远端以及文件配置
                if (!isLocalFile)
                {
                    // The config at fileConfigPath is a VersionModel naming the two lists; GetFile
                    // returns null on failure, and decoding null bytes throws into the outer
                    // catch.
                    bytes = ftpDownloader.GetFile(upYun.GetUrl((DateTime)date, fileConfigPath));    //目录配置文件
                    VersionModel versionModel = JsonConvert.DeserializeObject<VersionModel>(Encoding.UTF8.GetString(bytes));
                    if (!isUpdateProgram)
                    {
                        // Data files come from the update list, which is fetched only on a full
                        // update.
                        bytes = ftpDownloader.GetFile(upYun.GetUrl((DateTime)date, versionModel.ServerUpdateListName));  //文件更新列表
                        filemodel = JsonConvert.DeserializeObject<FileModel>(Encoding.UTF8.GetString(bytes));
                        remoteList.AddRange(filemodel.Files);
                    }
                    bytes = ftpDownloader.GetFile(upYun.GetUrl((DateTime)date, versionModel.ServerFileListName));   //文件列表
                }
                else
                {
                    bytes = File.ReadAllBytes(fileConfigPath);                                      //本地文件
                }

                // filemodel now describes the file list, so its Catalog prefixes every zip
                // download URL and its Files count is the total shown while verifying.
                filemodel = JsonConvert.DeserializeObject<FileModel>(Encoding.UTF8.GetString(bytes));
                remoteList.AddRange(filemodel.Files);
                // A program-only update drops every entry whose Catalog equals updateCatalog,
                // leaving the data folder untouched.
                if (isUpdateProgram)
                {
                    //清空数据目录
                    remoteList.RemoveAll(x => x.Catalog == updateCatalog);
                }

                //远端模式才需要查询本地目录
                if (!isLocalFile)
                {
                    //将本地安装目录的文件夹移动到下载目录
                    if (Directory.Exists(installFullCatalog))
                    {
                        // Moving the install directory into the download directory lets Verify
                        // reuse zips and unpacked files from an earlier run; any old download
                        // directory is discarded first.
                        if (Directory.Exists(downloadFullCatalog))
                        {
                            Directory.Delete(downloadFullCatalog, true);
                        }
                        Directory.Move(installFullCatalog, downloadFullCatalog);
                    }

                    bool hasTemp = false;
                    updateCallback.OnMax(remoteList.Count);
                    updateCallback.Report(0);
                    //筛选出真正需要下载的文件
                    for (int i = 0; i < remoteList.Count;)
                    {
                        // Cancellation returns true at once, leaving any directory moves made so
                        // far in place.
                        if (backgroundWorker.CancellationPending)
                        {
                            return bRtn;
                        }
                        var item = remoteList[i];
                        updateCallback.OnMessage(nCounter, filemodel.Files.Count, item, UpdateStatuses.Verify);
                        updateCallback.Report(nCounter);
                        nCounter++;
                        if (Verify(executeFullCatalog, downloadFullCatalog, item, out hasTemp))
                        {
                            //已经存在
                            remoteList.RemoveAt(i);
                        }
                        else if (hasTemp)
                        {
                            //需要解压
                            remoteList.RemoveAt(i);
                            dowloadList.Add(item);
                        }
                        else
                        {
                            //不存在
                            i++;
                        }
                    }

                    //还需要下载的文件
                    nCounter = 1;
                    foreach (var item in remoteList)
                    {
                        if (backgroundWorker.CancellationPending)
                        {
                            return bRtn;
                        }
                        updateCallback.OnMessage(nCounter, remoteList.Count, item, UpdateStatuses.Download);
                        nCounter++;
                        //下载文件
                        bool hasException = false;
                        //当重新下载达到3次，就停止整体下载
                        int nReTryCount = 0;
                        // Each file is allowed three failed attempts; the third failure throws
                        // from the finally block into Go's catch, which reports OnError and
                        // returns true.
                        int nMaxReTryCount = 3;
                        // hasException holds GetFile's success result, so the loop repeats until a
                        // download finishes with the expected size.
                        while (!hasException)
                        {
                            if (backgroundWorker.CancellationPending)
                            {
                                return bRtn;
                            }
                            Exception innerException = null;
                            updateCallback.Report(0);
                            // The file overload of GetFile reports percentages, so the bar is
                            // reset to 0-100 for each attempt.
                            updateCallback.OnMax(100);
                            // Zips are saved as Name+MD5+.zip in the entry's folder under the
                            // download directory, the same path Verify and the unpack step look
                            // for.
                            string tempFullPath = Path.Combine(downloadFullCatalog, item.Catalog, item.Name + item.MD5 + ".zip");
                            try
                            {
                                // The remote path is filemodel.Catalog/item.Catalog/Name+MD5.zip;
                                // for example catalog pkg, folder bin and name a.dll give
                                // pkg/bin/a.dll followed by the MD5 and .zip.
                                hasException = ftpDownloader.GetFile(upYun.GetUrl((DateTime)date, filemodel.Catalog + "/" + item.Catalog + "/" + item.Name + item.MD5 + ".zip"), tempFullPath);
                                if (hasException)
                                {
                                    //文件大小不一致，那就需要重新下载
                                    if (item.CompressSize != new FileInfo(tempFullPath).Length)
                                    {
                                        nReTryCount++;
                                        hasException = false;
                                    }
                                }
                                else
                                {
                                    nReTryCount++;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Thrown errors count as attempts too, and the last one is
                                // rethrown when the limit is reached.
                                innerException = ex;
                                nReTryCount++;
                                hasException = false;
                            }
                            finally
                            {
                                if (nReTryCount >= nMaxReTryCount)
                                {
                                    if (innerException == null)
                                        innerException = new Exception("download error");
                                    throw innerException;
                                }
                                else if (!hasException)
                                {
                                    // Tells the callback how many attempts have failed before the
                                    // next try.
                                    updateCallback.OnMessage(nReTryCount, nMaxReTryCount, item, UpdateStatuses.Redownload);
                                }
                            }
                        }
                    }

                    //解压文件 没有文件被下载的话，就不需要解压 软件更新了一个小图片文件减少二十多个文件
                    if (remoteList.Count > 0)
                    {
                        // Only files downloaded in this run are unpacked here; Verify already
                        // unpacked the dowloadList entries.
                        nCounter = 1;
                        updateCallback.Report(0);
                        updateCallback.OnMax(remoteList.Count);
                        foreach (var item in remoteList)
                        {
                            if (backgroundWorker.CancellationPending)
                            {
                                return bRtn;
                            }
                            updateCallback.OnMessage(nCounter, remoteList.Count, item, UpdateStatuses.Decompress);
                            updateCallback.Report(nCounter);
                            nCounter++;
                            string srcFile = Path.Combine(downloadFullCatalog, item.Catalog, item.Name + item.MD5 + ".zip");
                            if (File.Exists(srcFile))
                            {
                                FastZip fastZip = new FastZip();
                                // The zip is extracted into its own folder and deleted, leaving
                                // the plain file at Catalog/Name.
                                fastZip.ExtractZip(srcFile, Path.GetDirectoryName(srcFile), null);
                                File.Delete(srcFile);
                            }
                        }
                    }

                    //保存最新的配置文件
                    if (!Directory.Exists(downloadFullCatalog))
                    {
                        // The directory may not exist yet when there was no install directory to
                        // move and nothing was downloaded.
                        Directory.CreateDirectory(downloadFullCatalog);
                    }
                    // Saving the list here means it moves with the files into the install
                    // directory below.
                    File.WriteAllBytes(Path.Combine(downloadFullCatalog, typeof(FileConfig).Name + ".json"), bytes);

                }


                if (!isUpdateProgram)
                {
                    //更新安装目录 包括了软件文件的更新以及数据文件的更新
                    List<FileConfig> fileConfigsInCatalog = new List<FileConfig>();
                    // Entries with a non-empty Catalog equal to updateCatalog are split off; only
                    // in local mode are they then moved from downloadFullCatalog to
                    // installFullCatalog.
                    for (int i = 0; i < remoteList.Count;)
                    {
                        var item = remoteList[i];
                        if (!string.IsNullOrEmpty(item.Catalog) && item.Catalog == updateCatalog)
                        {
                            remoteList.RemoveAt(i);
                            fileConfigsInCatalog.Add(item);
                        }
                        else
                        {
                            i++;
                        }
                    }
                    if (fileConfigsInCatalog.Count > 0 && isLocalFile)
                    {
                        MoveFile(fileConfigsInCatalog, null, downloadFullCatalog, installFullCatalog, updateCallback, backgroundWorker);
                    }
                }

                //远端模式才需要查询本地目录
                if (!isLocalFile)
                {
                    //将下载目录移动到安装目录
                    if (Directory.Exists(installFullCatalog))
                    {
                        // The download directory, now holding the verified files and
                        // FileConfig.json, replaces the install directory wholesale.
                        Directory.Delete(installFullCatalog, true);
                    }
                    Directory.Move(downloadFullCatalog, installFullCatalog);
                }

                if (isUpdateProgram)
                {
                    //非下载的模式 真正操作是安装目录
                    remoteList.AddRange(dowloadList);
                    // Downloaded files and files reused from temp copies are moved from the
                    // install directory into the execute directory, with keyFileName last; files
                    // Verify found matching are not touched.
                    MoveFile(remoteList, keyFileName, installFullCatalog, executeFullCatalog, updateCallback, backgroundWorker);
                    //清空临时安装目录，此时的安装目录其实已经是软件真正执行目录
                    if (Directory.Exists(installFullCatalog))
                    {
                        // After the move the install directory holds only leftovers of the staging
                        // copy and is removed.
                        Directory.Delete(installFullCatalog, true);
                    }
                }

                updateCallback.OnMessage(0, 0, null, UpdateStatuses.Completed);

                bRtn = false;

            }
            catch (Exception ex)
            {
                // Any exception, including an exhausted retry, ends the run here, and Go returns
                // true.
                updateCallback.OnError(ex);
            };

            return bRtn;
        }

        /// <summary>
        /// 判断文件是否需要更新以及进行文件解压
        /// </summary>
        /// <param name="realCatalog"></param>
        /// <param name="tempCatalog"></param>
        /// <param name="fileConfig"></param>
        /// <param name="haveTempFile">文件是否存在</param>
        /// <returns></returns>
        bool Verify(string realCatalog, string tempCatalog, FileConfig fileConfig, out bool haveTempFile)
        {
            // Returns true when the installed file in realCatalog already has the expected MD5,
            // and then deletes its temp zip and unpacked copy. Otherwise haveTempFile is set when
            // an unpacked copy matches the MD5 or when a zip matching CompressMD5 is extracted and
            // deleted.
            bool isExists = false;
            haveTempFile = false;
            string realFILE = Path.Combine(realCatalog, fileConfig.Catalog, fileConfig.Name);                         //安装目录
            string zipFILE = Path.Combine(tempCatalog, fileConfig.Catalog, fileConfig.Name + fileConfig.MD5 + ".zip");//下载的压缩包
            string tempFILE = Path.Combine(tempCatalog, fileConfig.Catalog, fileConfig.Name);                          //解压后的目录
            //实际安装目录存在该文件，那actual目录相应文件就可以删除
            if (File.Exists(realFILE) && MD5Encrypt.EncryptFile(realFILE, 16384) == fileConfig.MD5)
            {
                isExists = true;
                if (File.Exists(zipFILE))
                {
                    File.Delete(zipFILE);
                }
                if (File.Exists(tempFILE))
                {
                    File.Delete(tempFILE);
                }
            }

            if (!isExists)
            {
                //临时目录的解压文件存在
                if (File.Exists(tempFILE) && MD5Encrypt.EncryptFile(tempFILE, 16384) == fileConfig.MD5)
                {
                    haveTempFile = true;
                }
            }

            if (!isExists)
            {
                //临时目录的解压文件不存在，则解压文件
                if (File.Exists(zipFILE) && MD5Encrypt.EncryptFile(zipFILE, 16384) == fileConfig.CompressMD5)
                {
                    FastZip fastZip = new FastZip();
                    fastZip.ExtractZip(zipFILE, Path.GetDirectoryName(zipFILE), null);
                    File.Delete(zipFILE);
                    haveTempFile = true;
                }
            }

            return isExists;
        }

        /// <summary>
        /// 将下载目录的文件移动到安装目录
        /// </summary>
        /// <param name="files"></param>
        /// <param name="keyFileName"></param>
        /// <param name="srcFullCatalog"></param>
        /// <param name="dstFullCatalog"></param>
        /// <param name="updateCallback"></param>
        /// <param name="backgroundWorker"></param>
        /// <returns></returns>
        bool MoveFile(List<FileConfig> files, string keyFileName, string srcFullCatalog, string dstFullCatalog, IUpdateCallback updateCallback, BackgroundWorker backgroundWorker)
        {
            // Returns false in every path; Go ignores the result.
            bool bRtn = false;
            if (files.Count > 0)
            {
                int nCounter;
                // The key file is matched only at the root (empty Catalog) and moved to the end of
                // the caller's list, e.g. [a, key, b] becomes [a, b, key], so it is replaced after
                // every other file.
                if (!string.IsNullOrEmpty(keyFileName))
                {
                    //将需要最后更新的文件放到最后
                    var keyModel = files.FirstOrDefault(x => x.Name == keyFileName && string.IsNullOrEmpty(x.Catalog));
                    if (keyModel != null)
                    {
                        files.Remove(keyModel);
                        files.Add(keyModel);
                    }

                }

                nCounter = 1;
                updateCallback.Report(0);
                updateCallback.OnMax(files.Count);
                foreach (var item in files)
                {
                    if (backgroundWorker.CancellationPending)
                    {
                        return bRtn;
                    }
                    updateCallback.OnMessage(nCounter, files.Count, item, UpdateStatuses.Move);
                    updateCallback.Report(nCounter);
                    nCounter++;
                    string dstFile = Path.Combine(dstFullCatalog, item.Catalog, item.Name);
                    string srcFile = Path.Combine(srcFullCatalog, item.Catalog, item.Name);
                    if (!Directory.Exists(Path.GetDirectoryName(dstFile)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(dstFile));
                    }

                    // Entries whose source file is missing are skipped without error.
                    if (File.Exists(srcFile))
                    {
                        // File.Move fails when the destination exists, so an existing target is
                        // overwritten by a copy and the source is deleted afterwards.
                        if (File.Exists(dstFile))
                        {
                            //不可能独占
                            File.Copy(srcFile, dstFile, true);
                            File.Delete(srcFile);
                        }
                        else
                        {
                            File.Move(srcFile, dstFile);
                        }
                    }
                }
            }
            return bRtn;
        }
    }
}
