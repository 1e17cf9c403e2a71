using System;
using System.Threading;
using ProcessService.Models;

namespace TeacherWinlogin
{
    /// <summary>
    /// Runs a conversion in the background: an interim report every ProgressInterval keeps the main
    /// program's wait (5 s, reset by each report) alive, then one final report gives the outcome.
    /// </summary>
    public static class ConvertJob
    {
        public const int ProgressInterval = 2000;

        public static void Run(Guid id, Func<bool> work, Action<ConvertProgressModel> report)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                bool success = false;
                using (new Timer(s => report(new ConvertProgressModel() { ID = id }), null, ProgressInterval, ProgressInterval))
                {
                    try
                    {
                        success = work();
                    }
                    catch
                    {
                    }
                }
                report(new ConvertProgressModel() { ID = id, IsEnd = true, Success = success });
            });
        }
    }
}
