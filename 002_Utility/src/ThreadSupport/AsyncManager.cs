using System;
using System.Collections.Generic;

namespace Utility.ThreadSupport
{
    /// <summary>
    /// Holds the commands waiting for a reply and hands every received value to each of them.
    /// </summary>
    public class AsyncManager<T> : IDisposable
    {
        private readonly List<AsyncCmd<T>> cmds = new List<AsyncCmd<T>>();

        public void Add(AsyncCmd<T> cmd)
        {
            lock (cmds)
            {
                cmds.Add(cmd);
            }
        }

        public void Remove(AsyncCmd<T> cmd)
        {
            lock (cmds)
            {
                cmds.Remove(cmd);
            }
        }

        public void Receive(T t)
        {
            AsyncCmd<T>[] waiting;
            lock (cmds)
            {
                waiting = cmds.ToArray();
            }
            foreach (var cmd in waiting)
            {
                cmd.Receive(t);
            }
        }

        public void Dispose()
        {
            lock (cmds)
            {
                cmds.Clear();
            }
        }
    }
}
