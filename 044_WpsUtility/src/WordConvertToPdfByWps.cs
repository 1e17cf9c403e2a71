/*
 * Converts one document to PDF in a hidden WPS writer instance, late-bound through its
 * Word-compatible automation model. Start always ends by calling Stop, which quits the instance.
 */
using System;

namespace WpsUtility
{
    /// <summary>
    /// WPS文字文件导出为PDF文件
    /// </summary>
    public class WordConvertToPdfByWps
    {
        private const int wdFormatPDF = 17;

        private dynamic wpsApplication;

        /// <summary>
        /// 一次性导出全部文档页面为PDF文件
        /// </summary>
        /// <param name="srcFileName">源文件名</param>
        /// <param name="dstFileName">目标文件名</param>
        /// <returns>成功或失败</returns>
        public bool Start(string srcFileName, string dstFileName)
        {
            bool success = true;
            try
            {
                Type wpsType = Type.GetTypeFromProgID("KWps.Application");
                if (wpsType == null)
                    wpsType = Type.GetTypeFromProgID("Wps.Application");
                wpsApplication = Activator.CreateInstance(wpsType);
                wpsApplication.Visible = false;

                dynamic document = wpsApplication.Documents.Open(srcFileName);
                document.SaveAs(dstFileName, wdFormatPDF);
                document.Close(false);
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
                if (wpsApplication != null)
                {
                    wpsApplication.Quit();
                }
            }
            catch
            {
                //Ignored
            }
            finally
            {
                wpsApplication = null;
            }
        }
    }
}
