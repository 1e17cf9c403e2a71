/*
 * Converts one Word document to PDF by driving a hidden Word instance through NetOffice. Start
 * opens the file, saves it in PDF format and closes it without saving changes to the source. It
 * then always calls Stop to quit Word.
 */
using System;
using NetOffice.WordApi;

namespace OfficeUtility
{
    /// <summary>
    /// Word文件导出为PDF文件
    /// </summary>
    public class WordConvertToPdf
    {
        private Application wordApplication;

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
                wordApplication = new Application();
                wordApplication.Visible = false;
                // Alerts are turned off so no dialog box blocks the unattended save.
                wordApplication.DisplayAlerts = NetOffice.WordApi.Enums.WdAlertLevel.wdAlertsNone;

                // EnableOnload is set to 0 whenever this version's key exists, with no check of
                // its current value.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(string.Format($@"SOFTWARE\Microsoft\Office\{wordApplication.Version}\Word\Security\FileValidation"), true))
                {
                    if (key != null)
                    {
                        key.SetValue("EnableOnload", 0);
                    }
                }

                //导出为PDF
                Document wordDocument = wordApplication.Documents.Open(srcFileName);
                wordDocument.SaveAs(dstFileName, NetOffice.WordApi.Enums.WdSaveFormat.wdFormatPDF);
                wordDocument.Close(false);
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
                // The IsDisposed check keeps a repeated Stop from quitting Word a second time, and
                // errors while quitting are ignored.
                if (wordApplication != null && wordApplication.IsDisposed == false)
                {
                    wordApplication.Quit();
                    wordApplication.Dispose();
                }
            }
            catch
            {
                //Ignored
            }
        }
    }

}
