/*
 * Extends the timed command with a second, fixed deadline. Start arms both the restartable timer
 * and forceTimer, and Receive never changes forceTimer, so a stream of pending replies cannot hold
 * the caller beyond forceOverTime milliseconds. Both timers call the same TimeOut. The overriding
 * Stop disposes both timers, and it runs for a cancel, a match or either deadline.
 */
using System;
using System.Collections.Generic;
using System.Threading;
namespace Utility.ThreadSupport
{
    public class AsyncCmdEx<T> : AsyncCmd<T>
    {
        protected int forceOverTime;
        protected Timer forceTimer;
        public AsyncCmdEx(Action executeAction, AsyncManager<T> asyncMgr, Func<T,bool?> equalFunc, int forceOverTimeSpan = 5000, int overTimeSpan = 5000)
            :base(executeAction, asyncMgr, equalFunc, overTimeSpan)
        {
            this.forceOverTime = forceOverTimeSpan;
        }

        public override void Start()
        {
            Exception ex = null;
            lock (locker)
            {
                if (!started)
                {
                    started = true;
                    asyncManager.Add(this);

                    try
                    {
                        action();
                    }
                    catch (Exception ex2)
                    {
                        ex = ex2;
                        // When the action fails, the command is unregistered here instead of
                        // through Stop. The event is therefore not set, and Start returns with
                        // RequestError without waiting.
                        asyncManager.Remove(this);
                        started = false;
                    }
                    if (ex == null)
                    {
                        timer = new Timer(this.TimeOut, null, overTime, -1);
                        // With the defaults, both timers fire at 5000 ms. forceTimer only makes a
                        // difference when forceOverTimeSpan is smaller, or when interim replies
                        // keep restarting timer.
                        forceTimer = new Timer(this.TimeOut, null, forceOverTime, -1);
                    }
                }
            }

            if (ex == null)
            {
                reset.WaitOne();
            }
            else
            {
                this.AsyncResult = AsyncResultTypes.RequestError;
                this.Error = ex;
            }
        }

        protected override void Stop()
        {
            lock (locker)
            {
                if (started)
                {
                    if (this.timer != null)
                    {
                        this.timer.Dispose();
                        this.timer = null;
                    }
                    if (this.forceTimer != null)
                    {
                        this.forceTimer.Dispose();
                        this.forceTimer = null;
                    }
                    asyncManager.Remove(this);
                    started = false;
                }
                reset.Set();
            }
        }
    }
}
