using System;
using System.Threading;

namespace Utility.ThreadSupport
{
    /// <summary>
    /// Calls a body again and again on a background thread until stopped.
    /// </summary>
    public class LoopThread
    {
        private volatile bool isStarted;
        private Thread thread;

        public bool IsStarted { get { return isStarted; } }

        public void Start(Action body)
        {
            if (isStarted)
                return;
            isStarted = true;
            thread = new Thread(() =>
            {
                while (isStarted)
                    body();
            }) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            isStarted = false;
            if (thread != Thread.CurrentThread)
                ThreadHelper.ThreadJoin(thread, 1000);
            thread = null;
        }
    }
}
