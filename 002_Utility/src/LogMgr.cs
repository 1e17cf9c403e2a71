using System;
using System.IO;
using System.Text;

namespace Utility
{
    /// <summary>
    /// Appends exceptions to Log\yyyyMMdd.log under the application's base directory.
    /// </summary>
    public class LogMgr
    {
        private static readonly LogMgr instance = new LogMgr();
        private readonly object locker = new object();

        public static LogMgr Instance { get { return instance; } }

        public string LogDirectory { get; set; }

        private LogMgr()
        {
            LogDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
        }

        public void LogException(Exception ex)
        {
            LogException(ex, null);
        }

        public void LogException(Exception ex, string version)
        {
            if (ex == null)
                return;
            try
            {
                lock (locker)
                {
                    Directory.CreateDirectory(LogDirectory);
                    string file = Path.Combine(LogDirectory, DateTime.Now.ToString("yyyyMMdd") + ".log");
                    File.AppendAllText(file, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}", DateTime.Now, version, ex, Environment.NewLine), Encoding.UTF8);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
