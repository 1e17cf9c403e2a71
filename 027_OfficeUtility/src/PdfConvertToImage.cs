/*
 * Renders a range of PDF pages to one JPG file each through Ghostscript. Start reads the page
 * count with iTextSharp and clamps the requested range to it. It then copies the source to a
 * GUID-named temp PDF and converts it page by page into GUID-named temp JPGs. Each JPG is moved
 * into the output folder under a numbered name. Stop clears a flag that the page loop checks
 * before each page, so another thread can end a run early, and Start then returns false.
 */
using System;
using System.IO;

namespace OfficeUtility
{
    using OfficeUtility.PdfSupport;
    using iTextSharp.text.pdf;

    /// <summary>
    /// PDF文件导出为图片文件
    /// </summary>
    public class PdfConvertToImage
    {
        /// <summary>
        /// Set by Start and cleared by Stop. It is read once per page, which is the only point
        /// where a run can be halted.
        /// </summary>
        private bool isStarted = false;

        /// <summary>
        /// 导出全部图片
        /// </summary>
        /// <param name="srcFileName">源文件名</param>
        /// <param name="dstDirctory">输出目录名</param>
        /// <param name="nameFormat">文件名格式，例如：page_0000.jpg</param>
        /// <param name="padLeft">文件名序号，不足4个数字(相对文件总数)是否左补0</param>
        /// <param name="definition">导出图片清晰度</param>
        /// <param name="startPageNum">起始页号，默认：0</param>
        /// <param name="endPageNum">结束页号，默认：0</param>
        /// <returns>成功或失败</returns>
        public bool Start(string srcFileName, string dstDirctory, string nameFormat, bool padLeft = false, int definition = 150, int startPageNum = 0, int endPageNum = 0)
        {
            bool success = true;
            // Locking on the instance makes concurrent Start calls on one object run one after
            // another. Stop takes no lock, so it can still reach a running loop.
            lock (this)//只能一个线程同时导出
            {
                // This is set inside the lock, so a Stop made before a Start begins has no effect
                // on that run.
                isStarted = true;
                try
                {
                    //检查源文件
                    PdfReader reader = new PdfReader(srcFileName);
                    int pdfPageCount = reader.NumberOfPages;
                    reader.Close();

                    //检查目录
                    if (!Directory.Exists(dstDirctory))
                    {
                        Directory.CreateDirectory(dstDirctory);
                    }

                    //检查参数
                    if (startPageNum <= 0)
                    {
                        startPageNum = 1;   //默认从第一页
                    }

                    // Zero or negative means up to the last page, and larger values are cut to the
                    // page count; for example, 0 or 99 on a 12-page file both give 12.
                    if (endPageNum <= 0)
                    {
                        endPageNum = pdfPageCount;  //默认到pdf最后一页
                    }

                    if (endPageNum > pdfPageCount)
                    {
                        endPageNum = pdfPageCount;
                    }

                    if (startPageNum > endPageNum)
                    {
                        int pageNum = startPageNum;
                        startPageNum = endPageNum;
                        endPageNum = pageNum;
                    }

                    //复制原始文件到临时文件夹，因为GhostScript工具不能转换含有空格的文件路径的文件
                    string oleTempPath = Path.GetTempPath();//临时文件夹
                    string newTempFileName = Path.Combine(oleTempPath, Guid.NewGuid().ToString() + ".pdf");
                    File.Copy(srcFileName, newTempFileName);

                    //转换PDF文件到JPG文件
                    GhostScriptConvert gs = null;//用于转换的GhostScript工具类
                    if (Environment.Is64BitProcess)
                    {
                        // The Ghostscript DLL is taken from the x64 or x86 subfolder of the
                        // application base directory, matching the process bitness.
                        gs = new GhostScriptConvert(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "x64"));
                    }
                    else
                    {
                        gs = new GhostScriptConvert(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "x86"));
                    }

                    int pageSize = 1;
                    if (padLeft == true)
                    {
                        // The width is the digit count of the last page number; for example,
                        // endPageNum 120 gives 3, so page 7 becomes 007.
                        pageSize = endPageNum.ToString().Length;
                    }
                    for (int pageNum = startPageNum; pageNum <= endPageNum; pageNum++)
                    {
                        if (isStarted == false)
                        {
                            success = false;
                            break;
                        }

                        string convertFileName = Path.Combine(oleTempPath, Guid.NewGuid().ToString() + ".jpg");
                        gs.ConvertPDF2Image(newTempFileName, convertFileName, pageNum, definition);

                        //处理序号
                        string numText = pageNum.ToString();
                        if (padLeft == true)
                        {
                            numText = numText.PadLeft(pageSize, '0');
                        }

                        // nameFormat receives the number through placeholder {0}. File.Move throws
                        // if that name already exists, which ends the run with false.
                        File.Move(convertFileName, Path.Combine(dstDirctory, string.Format(nameFormat, numText)));
                    }

                    //删除临时文件
                    File.Delete(newTempFileName);
                }
                catch
                {
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// 停止导出
        /// </summary>
        public void Stop()
        {
            isStarted = false;
        }
    }

}
