using System.Threading;

namespace Utility.ThreadSupport
{
    public static class ThreadHelper
    {
        /// <summary>
        /// Waits at most ms for the thread to end; returns whether it ended.
        /// </summary>
        public static bool ThreadJoin(Thread thread, int ms)
        {
            if (thread == null || !thread.IsAlive)
                return true;
            return thread.Join(ms);
        }
    }
}
