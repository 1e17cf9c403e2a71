/*
 * Reports whether Word or PowerPoint can be automated by asking COM for each application's
 * registered ProgID; neither method starts the application.
 */
using System;

namespace OfficeUtility
{
    /// <summary>
    /// office 加载 检测
    /// </summary>
    public static class OfficeDetector
    {
        /// <summary>
        /// 检测 office word 是否安装
        /// </summary>
        /// <returns></returns>
        public static bool OfficeWordInstalled()
        {
            // GetTypeFromProgID returns null rather than throwing when the ProgID is not
            // registered, so a null type is read as not installed.
            Type typeOfWord = Type.GetTypeFromProgID("Word.Application");
            if (typeOfWord != null) return true;
            return false;
        }

        /// <summary>
        /// 检测 office PowerPoint 是否安装
        /// </summary>
        /// <returns></returns>
        public static bool OfficePwoerPointInstalled()
        {
            Type typeOfPowerPoint = Type.GetTypeFromProgID("PowerPoint.Application");
            if (typeOfPowerPoint != null) return true;
            return false;
        }
    }
}
