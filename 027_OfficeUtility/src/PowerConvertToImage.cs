/*
 * Exports every slide of a PowerPoint file to JPG images with consecutive numbered names. Start
 * drives PowerPoint through NetOffice and first relaxes the file validation setting in the
 * registry. It reuses a presentation already open under the same path or opens a hidden one, lets
 * PowerPoint save the slides as JPGs, then renames the images into slide order. Start always ends
 * by calling Stop, which closes and releases only what this run opened, so the object can be used
 * again for another file.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using NetOffice.PowerPointApi;

namespace OfficeUtility
{
    /// <summary>
    /// PowerPoint文件导出为图片文件
    /// </summary>
    public class PowerConvertToImage
    {
        //导出的PowerPoint应用
        private NetOffice.PowerPointApi.Application powerApplication;
        //处理的PPT文件
        private Presentation presentation;
        //文件是否已打开
        private bool opened;

        /// <summary>
        /// 导出全部图片
        /// </summary>
        /// <param name="srcFileName">源文件名</param>
        /// <param name="dstDirectory">输出目录名</param>
        /// <param name="nameFormat">文件名格式，例如：page_0000.jpg</param>
        /// <param name="padLeft">文件名序号，不足4个数字(相对文件总数)是否左补0</param>
        /// <returns>成功或失败</returns>
        public bool Start(string srcFileName, string dstDirectory, string nameFormat, bool padLeft = false)
        {
            bool success = true;
            try
            {
                //检查资源，如果文件已打开，则使用已打开的文件
                powerApplication = new NetOffice.PowerPointApi.Application();
                Regedit(powerApplication.Version);  //去除文件只读，否则以保护视图打开

                opened = false;
                // Matching is by exact FullName string. A match sets opened, so Stop leaves that
                // presentation open.
                foreach (Presentation p in powerApplication.Presentations)
                {
                    if (p.FullName == srcFileName)
                    {
                        presentation = p;
                        opened = true;
                        break;
                    }
                }

                if (!opened)
                {
                    presentation = powerApplication.Presentations.Open(srcFileName, WithWindow: NetOffice.OfficeApi.Enums.MsoTriState.msoFalse);
                }

                //检查并清空目录
                if (Directory.Exists(dstDirectory))
                {
                    // Only an existing folder is emptied and recreated, so leftover images are not
                    // taken as slides during renaming.
                    Directory.Delete(dstDirectory, true);
                    Directory.CreateDirectory(dstDirectory);
                }
                // Saving as ppSaveAsJPG writes one image per slide, and the code below reads them
                // back from dstDirectory.
                presentation.SaveAs(dstDirectory + ".jpg", NetOffice.PowerPointApi.Enums.PpSaveAsFileType.ppSaveAsJPG);

                //处理文件导出乱序问题
                DirectoryInfo dirInfo = new DirectoryInfo(dstDirectory);
                int orderNumber = 0, pageSize = 1;
                var array = dirInfo.GetFiles();
                if (padLeft == true)
                {
                    // The pad width comes from the number of files in the folder; for example, 12
                    // slides give width 2, so slide 3 becomes 03.
                    pageSize = array.Length.ToString().Length;
                }

                //解析文件名为序号
                List<Tuple<int, string>> initList = new List<Tuple<int, string>>();
                foreach (var file in array)
                {
                    if (TryParse(file.Name, out orderNumber))
                    {
                        initList.Add(new Tuple<int, string>(orderNumber, file.FullName));
                    }
                }

                //递减逆序列
                List<Tuple<int, string>> orderList = initList.OrderBy(x => x.Item1).ToList();
                // The list is sorted on the parsed number, so Slide2 comes before Slide10 where a
                // name sort would reverse them. Going from the highest position down, the i-th
                // image in that order is renamed to number i. A move is skipped when the target
                // path equals the current one.
                for (int i = initList.Count; i > 0; i--)
                {
                    //重排序
                    Tuple<int, string> tuple = orderList[i - 1];
                    string numText = i.ToString();
                    if (padLeft == true)
                    {
                        numText = numText.PadLeft(pageSize, '0');
                    }
                    string fullFileName = Path.Combine(dstDirectory, string.Format(nameFormat, numText));
                    if (tuple.Item2 != fullFileName)
                    {
                        File.Move(tuple.Item2, fullFileName);
                    }
                }
            }
            catch (Exception)
            {
                success = false;
            }
            finally
            {
                this.Stop();
            }
            return success;
        }

        /// <summary>
        /// 停止导出
        /// </summary>
        public void Stop()
        {
            try
            {
                // A presentation that was already open is only released from its wrapper, not
                // closed, so that copy stays open.
                if (presentation != null && presentation.IsDisposed == false)
                {
                    if (!opened)
                    {
                        presentation.Close();
                    }

                    presentation.Dispose();
                }

                // PowerPoint is quit only when no presentation is left, so an instance still
                // holding files keeps running.
                if (powerApplication != null && powerApplication.IsDisposed == false)
                {
                    if (powerApplication.Presentations.Count == 0)
                    {
                        powerApplication.Quit();
                    }
                    powerApplication.Dispose();
                }
            }
            catch
            {
                //Ignored
            }
            finally
            {
                // The fields are reset even after a failure, so the next Start begins without
                // stale objects.
                opened = false;
                presentation = null;
                powerApplication = null;
            }
        }

        /// <summary>
        /// 从字符串提取整数，例如：page_0000.jpg --- “0000”
        /// </summary>
        /// <param name="str">字符串，例如：page_0000.jpg</param>
        /// <param name="id">“page_0000.jpg” --- 0000</param>
        /// <returns></returns>
        private bool TryParse(string str, out int id)
        {
            // Joins every digit in the name in order; for example, Slide12.JPG gives 12 and
            // a2_10.jpg gives 210. A name with no digits, or whose digits overflow int, returns
            // false.
            bool ret = false;

            var chs = str.Where(ch => char.IsDigit(ch));
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            if (chs != null && chs.Count() > 0)
            {
                foreach (char ch in chs)
                {
                    builder.Append(ch);
                }
                ret = int.TryParse(builder.ToString(), out id);
            }
            else
            {
                id = 0;
            }
            return ret;
        }

        ///<summary> 
        /// 解除 Powerpoint 的默认的 “只读模式”
        /// SOFTWARE\Microsoft\Office\14.0\PowerPoint\Security\FileValidation EnableOnLoad，4 bytes to (00 00 00 00) a.k.a Integer 0 
        /// ppt文档能否打开在于"FileValidation"节点中对应的"EnableOnLoad"键值是否为1
        ///</summary>
        private void Regedit(string version)
        {
            //注册表操作的权限 写（true）
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(string.Format($@"SOFTWARE\Microsoft\Office\{version}\PowerPoint\Security\FileValidation"), true);
            // The key is opened for writing under the running PowerPoint version. If it is
            // missing, nothing changes; otherwise EnableOnload is set to 0 when it is absent or
            // nonzero.
            if (key != null)
            {
                object val = key.GetValue("EnableOnload");
                if (val == null || Convert.ToInt32(val) != 0)
                {
                    key.SetValue("EnableOnload", 0);
                }
                key.Close();
            }
        }
    }

}
