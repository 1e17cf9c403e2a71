/*
 * Runs one background thread that keeps calling TryUpload on every registered collection, pausing
 * 50 ms between rounds, until stopped. StartUpload and StopUpload share a lock and the isStarted
 * flag, so a second start or stop does nothing. Stopping clears the flag first, then calls Stop on
 * every collection, then waits up to ten seconds for the thread to end.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using SqliteDBUtility.Dal;
using Utility.ThreadSupport;

namespace SqliteDBUtility.Service
{
    public abstract class LogCollectionBaseService
    {        
        Thread thread;
        private bool isStarted;
        private readonly object locker = new object();
        /// <summary>
        /// Filled by subclasses and keyed by record type; Loop reads it on every round.
        /// </summary>
        protected Dictionary<Type,CollectionBaseDal> dic = new Dictionary<Type, CollectionBaseDal>();

        public virtual void StartUpload()
        {
            lock (locker)
            {
                if (!isStarted)
                {
                    isStarted = true;
                    thread = new Thread(Loop);
                    thread.Start();
                }
            }
        }

        public virtual void StopUpload()
        {            
            lock (locker)
            {
                if (isStarted)
                {
                    isStarted = false;
                    foreach(CollectionBaseDal i in dic.Values)
                    {
                        i.Stop();
                    }
                    ThreadHelper.ThreadJoin(thread,10 * 1000);
                }                
            }
        }

        private void Loop()
        {
            while(isStarted)
            {
                foreach(CollectionBaseDal i in dic.Values)
                {
                    // Checked again inside the round so that a stop takes effect before the next
                    // collection uploads, not only after the whole round.
                    if (!isStarted)
                        break;
                    i.TryUpload();
                }
                Thread.Sleep(50);
            }
        }
    }
}
