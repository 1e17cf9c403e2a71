using System;

namespace Utility.LogSupport
{
    public class LogInfo
    {
        /// <summary>
        /// 日志ID（GUID）
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 当前版本号
        /// </summary>
        public string CurrentVersion { get; set; }

        /// <summary>
        /// 上传时间
        /// </summary>
        public string DateTime { get; set; }

        /// <summary>
        /// PC机名
        /// </summary>
        public string PcName { get; set; }

        /// <summary>
        /// PC机IP。
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 日志类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 老师ID
        /// </summary>
        public string TeacherID { get; set; }

        /// <summary>
        /// 老师姓名
        /// </summary>
        public string TeacherName { get; set; }

        /// <summary>
        /// 老师用户名
        /// </summary>
        public string TeacherUserName { get; set; }

        /// <summary>
        /// 异常消息
        /// </summary>
        public string ExceptionMessage { get; set; }
    }
}
