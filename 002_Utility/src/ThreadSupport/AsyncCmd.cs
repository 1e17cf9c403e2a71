/*
 * Runs an action that sends a request, then blocks the calling thread until a matching reply, a
 * cancel, a timeout or an error ends the command. Start registers the command with the
 * AsyncManager, runs the action and arms a one-shot timer, all under one lock, and then waits on a
 * ManualResetEvent. Receive, TimeOut and Cancel each record an AsyncResult and call Stop. Stop
 * disposes the timer, unregisters the command, clears started and sets the event so that Start
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Utility.ThreadSupport
{
    /// <summary>
    /// 附带一个超时时间
    /// </summary>
    public class AsyncCmd<T>
    {
        /// <summary>
        /// 当前命令异常
        /// </summary>
        public Exception Error { get; protected set; }
        /// <summary>
        /// 命令结果返回值
        /// </summary>
        public T ReturnValue { get; protected set; }
        /// <summary>
        /// 命令响应结果
        /// </summary>
        public AsyncResultTypes AsyncResult { get; protected set; }

        /// <summary>
        /// overTimeSpan is in milliseconds. equalFunc decides what a received value means: true is
        /// the reply, null means still pending, and false means it is ignored.
        /// </summary>
        public AsyncCmd(Action executeAction, AsyncManager<T> asyncMgr, Func<T,bool?> equalFunc, int overTimeSpan = 5000)
        {
            this.action = executeAction;
            this.equal = equalFunc;
            this.overTime = overTimeSpan;
            this.asyncManager = asyncMgr;
        }

        /// <summary>
        /// 异步开始执行
        /// </summary>
        public virtual void Start()
        {
            Exception ex = null;
            // The action runs while the lock is held. A Receive arriving from another thread
            // during the action therefore waits until the timer exists, and can then restart it.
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
                    }
                    if (ex == null)
                    {
                        // A period of -1 makes the timer fire once, overTime milliseconds after
                        // the action returns.
                        timer = new Timer(this.TimeOut, null, overTime, -1);
                    }
                }
            }

            if (ex == null)
            {
                // Blocks until Stop sets the event. The timer bounds the wait unless Receive keeps
                // restarting it.
                reset.WaitOne();
            }
            else
            {
                // If the action throws, no wait happens and the command is unregistered and stopped.
                this.AsyncResult = AsyncResultTypes.RequestError;
                this.Error = ex;
                this.Stop();
            }
        }

        /// <summary>
        /// 外部中断请求
        /// </summary>
        public virtual void Cancel()
        {
            lock (locker)
            {
                if (started)
                {
                    this.AsyncResult = AsyncResultTypes.Cancel;
                    Stop();
                }
            }
        }

        internal virtual void Receive(T t)
        {
            lock (locker)
            {
                if (started)
                {
                    // A null result pushes the deadline back to a full overTime from now, so a
                    // command that keeps getting interim values never times out.
                    bool? equalResult = equal(t);
                    if (equalResult == true)
                    {
                        this.AsyncResult = AsyncResultTypes.RequestSuccess;
                        this.ReturnValue = t;
                        this.Stop();
                    }
                    else if (equalResult == null && timer != null)
                    {
                        //重新计算超时时间
                        timer.Change(overTime, -1);
                    }
                }
            }
        }

        protected readonly object locker = new object();
        protected System.Threading.Timer timer;
        protected int overTime;
        protected Action action;
        protected Func<T,bool?> equal;
        protected AsyncManager<T> asyncManager;
        protected bool started = false;
        protected ManualResetEvent reset = new ManualResetEvent(false);

        protected virtual void TimeOut(object obj)
        {
            lock (locker)
            {
                if (started)
                {
                    //超时
                    this.AsyncResult = AsyncResultTypes.OverTime;
                    this.Stop();
                }
            }
        }

        protected virtual void Stop()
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
                    asyncManager.Remove(this);
                    started = false;
                }
                reset.Set();
            }
        }
    }
}
