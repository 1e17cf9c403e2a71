using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Utility.ThreadSupport;
using Xunit;

namespace Utility.Tests
{
    public class ThreadTests
    {
        [Fact]
        public void AsyncCmdReturnsTheMatchingReply()
        {
            var manager = new AsyncManager<int>();
            var cmd = new AsyncCmd<int>(() => Task.Run(() => { Thread.Sleep(50); manager.Receive(1); manager.Receive(42); }), manager, x => x == 42 ? true : (bool?)false, 5000);
            cmd.Start();
            Assert.Equal(AsyncResultTypes.RequestSuccess, cmd.AsyncResult);
            Assert.Equal(42, cmd.ReturnValue);
        }

        [Fact]
        public void AsyncCmdTimesOutWithoutReplyAndFailsWhenTheActionThrows()
        {
            var manager = new AsyncManager<int>();
            var cmd = new AsyncCmd<int>(() => { }, manager, x => true, 100);
            cmd.Start();
            Assert.Equal(AsyncResultTypes.OverTime, cmd.AsyncResult);

            var failing = new AsyncCmd<int>(() => { throw new InvalidOperationException(); }, manager, x => true, 100);
            failing.Start();
            Assert.Equal(AsyncResultTypes.RequestError, failing.AsyncResult);
            Assert.IsType<InvalidOperationException>(failing.Error);
        }

        [Fact]
        public void AsyncCmdWhoseActionThrowsIgnoresLaterReplies()
        {
            var manager = new AsyncManager<int>();
            var failing = new AsyncCmd<int>(() => { throw new InvalidOperationException(); }, manager, x => true, 100);
            failing.Start();
            manager.Receive(7);
            Assert.Equal(AsyncResultTypes.RequestError, failing.AsyncResult);

            var failingEx = new AsyncCmdEx<int>(() => { throw new InvalidOperationException(); }, manager, x => true, 100, 100);
            failingEx.Start();
            manager.Receive(7);
            Assert.Equal(AsyncResultTypes.RequestError, failingEx.AsyncResult);
        }

        [Fact]
        public void MessagePoolHandsItemsOnInOrderAndStops()
        {
            var pool = new MessagePool<int>();
            var seen = new List<int>();
            var done = new ManualResetEvent(false);
            pool.ProcessDataEvent += i => { lock (seen) { seen.Add(i); if (seen.Count == 100) done.Set(); } };
            pool.Start();
            for (int i = 0; i < 100; i++)
                pool.Add(i);
            Assert.True(done.WaitOne(5000));
            Assert.Equal(System.Linq.Enumerable.Range(0, 100), seen);

            pool.Stop(1000);
            pool.Add(100);
            Thread.Sleep(100);
            Assert.Equal(100, seen.Count);
        }
    }
}
