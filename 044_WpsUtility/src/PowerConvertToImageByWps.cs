/*
 * Exports every slide of a presentation held by WPS to one JPG each, named by nameFormat with the
 * 1-based slide number. StartEx works on a presentation the caller already holds; Start opens the
 * file in a WPS instance of its own and closes it afterwards. Stop clears a flag that the slide
 * loop checks before each slide.
 */
using System;
using System.IO;

namespace WpsUtility
{
    /// <summary>
    /// WPS演示文件导出为图片文件
    /// </summary>
    public class PowerConvertToImageByWps
    {
        private bool isStarted = false;

        /// <summary>
        /// 导出全部图片
        /// </summary>
        /// <param name="srcFileName">源文件名</param>
        /// <param name="dstDirectory">输出目录名</param>
        /// <param name="nameFormat">文件名格式，例如：{0}.jpg</param>
        /// <param name="padLeft">文件名序号是否左补0</param>
        /// <returns>成功或失败</returns>
        public bool Start(string srcFileName, string dstDirectory, string nameFormat, bool padLeft = false)
        {
            PowerPoint.Application application = null;
            PowerPoint.Presentation presentation = null;
            try
            {
                application = CreateApplication();
                presentation = application.Presentations.Open(srcFileName, PowerPoint.MsoTriState.msoTrue, PowerPoint.MsoTriState.msoFalse, PowerPoint.MsoTriState.msoFalse);
                return StartEx(presentation, dstDirectory, nameFormat, padLeft);
            }
            catch
            {
                return false;
            }
            finally
            {
                try
                {
                    if (presentation != null)
                    {
                        presentation.Close();
                    }
                    if (application != null)
                    {
                        application.Quit();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 导出已打开演示文稿的全部图片
        /// </summary>
        public bool StartEx(PowerPoint.Presentation presentation, string dstDirectory, string nameFormat, bool padLeft)
        {
            bool success = true;
            lock (this)//只能一个线程同时导出
            {
                isStarted = true;
                try
                {
                    if (!Directory.Exists(dstDirectory))
                    {
                        Directory.CreateDirectory(dstDirectory);
                    }

                    int slideCount = presentation.Slides.Count;
                    int pageSize = padLeft ? slideCount.ToString().Length : 1;
                    for (int slideNum = 1; slideNum <= slideCount; slideNum++)
                    {
                        if (isStarted == false)
                        {
                            success = false;
                            break;
                        }

                        string numText = slideNum.ToString();
                        if (padLeft == true)
                        {
                            numText = numText.PadLeft(pageSize, '0');
                        }
                        presentation.Slides[slideNum].Export(Path.Combine(dstDirectory, string.Format(nameFormat, numText)), "JPG");
                    }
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

        /// <summary>
        /// The same activation order as the slide show driver: the WPS ProgIDs, then its CLSID.
        /// </summary>
        private static PowerPoint.Application CreateApplication()
        {
            Type powerPointType = Type.GetTypeFromProgID("Wpp.Application");
            if (powerPointType == null)
                powerPointType = Type.GetTypeFromProgID("Kwpp.Application");
            if (powerPointType == null)
                powerPointType = Type.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B"));
            return (PowerPoint.Application)Activator.CreateInstance(powerPointType);
        }
    }
}
