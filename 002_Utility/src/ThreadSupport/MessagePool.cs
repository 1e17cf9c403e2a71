using System;
using System.Collections.Generic;
using System.Threading;

namespace Utility.ThreadSupport
{
    /// <summary>
    /// A queue with its own worker thread: each added item is handed to ProcessDataEvent in order.
    /// </summary>
    public class MessagePool<T> : IDisposable
    {
        public delegate void ProcessDataEventHandle(T t);

        public event ProcessDataEventHandle ProcessDataEvent;

        private readonly Queue<T> queue = new Queue<T>();
        private readonly object locker = new object();
        private Thread thread;
        private bool running;

        public void Start()
        {
            lock (locker)
            {
                if (running)
                    return;
                running = true;
                thread = new Thread(Run) { IsBackground = true };
                thread.Start();
            }
        }

        public void Add(T t)
        {
            lock (locker)
            {
                queue.Enqueue(t);
                Monitor.Pulse(locker);
            }
        }

        public int GetCount()
        {
            lock (locker)
            {
                return queue.Count;
            }
        }

        /// <summary>
        /// Stops the worker and waits at most timeoutMs for it; items not yet handed on are dropped.
        /// </summary>
        public void Stop(int timeoutMs)
        {
            Thread worker;
            lock (locker)
            {
                running = false;
                queue.Clear();
                Monitor.PulseAll(locker);
                worker = thread;
                thread = null;
            }
            if (worker != null && worker != Thread.CurrentThread)
                ThreadHelper.ThreadJoin(worker, timeoutMs);
        }

        public void Dispose()
        {
            Stop(1000);
        }

        private void Run()
        {
            while (true)
            {
                T item;
                lock (locker)
                {
                    while (running && queue.Count == 0)
                        Monitor.Wait(locker);
                    if (!running)
                        return;
                    item = queue.Dequeue();
                }
                var handler = ProcessDataEvent;
                if (handler != null)
                {
                    try
                    {
                        handler(item);
                    }
                    catch (Exception ex)
                    {
                        LogMgr.Instance.LogException(ex);
                    }
                }
            }
        }
    }
}
