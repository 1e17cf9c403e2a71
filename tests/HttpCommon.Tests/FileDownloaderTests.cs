using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using HttpCommon.FileDownload;
using Xunit;

namespace HttpCommon.Tests
{
    public class FileDownloaderTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "hc-" + Guid.NewGuid().ToString("N"));
        private readonly FileServer server = new FileServer();
        private readonly ConcurrentQueue<Tuple<string, DownLoadStatuses, long, long>> events = new ConcurrentQueue<Tuple<string, DownLoadStatuses, long, long>>();

        internal static byte[] Bytes(int n, int seed)
        {
            var b = new byte[n];
            new Random(seed).NextBytes(b);
            return b;
        }

        private FileDownloader Make(int threads, bool supportContinue)
        {
            var d = new FileDownloader(threads, supportContinue);
            d.DownloadEvent += (savePath, url, status, done, total) => events.Enqueue(Tuple.Create(savePath, status, done, total));
            d.Start();
            return d;
        }

        private void WaitFor(string savePath, params DownLoadStatuses[] ends)
        {
            var until = DateTime.Now.AddSeconds(20);
            while (!events.Any(e => e.Item1 == savePath && ends.Contains(e.Item2)))
            {
                Assert.True(DateTime.Now < until, "no end status for " + savePath);
                Thread.Sleep(20);
            }
        }

        private List<Tuple<string, DownLoadStatuses, long, long>> Of(string savePath)
        {
            return events.Where(e => e.Item1 == savePath).ToList();
        }

        [Fact]
        public void DownloadsQueuedFilesWithProgressAndCompletion()
        {
            byte[] a = Bytes(300000, 1), b = Bytes(5000, 2);
            server.Files["/a.bin"] = a;
            server.Files["/b.bin"] = b;
            string pa = Path.Combine(dir, "a.bin"), pb = Path.Combine(dir, "b.bin");
            var d = Make(1, false);
            d.Download(pa, server.Prefix + "a.bin");
            d.Download(pb, server.Prefix + "b.bin");
            WaitFor(pa, DownLoadStatuses.IsDownCompleted, DownLoadStatuses.IsDownError);
            WaitFor(pb, DownLoadStatuses.IsDownCompleted, DownLoadStatuses.IsDownError);
            d.Stop();

            Assert.Equal(a, File.ReadAllBytes(pa));
            Assert.Equal(b, File.ReadAllBytes(pb));
            Assert.False(File.Exists(pa + ".leeonedownload"));
            var ea = Of(pa);
            Assert.Equal(DownLoadStatuses.IsDownBegin, ea.First().Item2);
            Assert.Contains(ea, e => e.Item2 == DownLoadStatuses.IsDownloading && e.Item3 > 0 && e.Item3 < a.Length && e.Item4 == a.Length);
            Assert.Equal(Tuple.Create(pa, DownLoadStatuses.IsDownCompleted, (long)a.Length, (long)a.Length), ea.Last());
            Assert.Equal(DownLoadStatuses.IsDownWaiting, Of(pb).First().Item2);
        }

        [Fact]
        public void ResumesFromThePartialTempFile()
        {
            byte[] a = Bytes(200000, 3);
            server.Files["/r.bin"] = a;
            string pa = Path.Combine(dir, "r.bin");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(pa + ".leeonedownload", a.Take(50000).ToArray());
            var d = Make(5, true);
            d.Download(pa, server.Prefix + "r.bin");
            WaitFor(pa, DownLoadStatuses.IsDownCompleted, DownLoadStatuses.IsDownError);
            d.Stop();

            Assert.Equal(a, File.ReadAllBytes(pa));
            Assert.Equal(new[] { "/r.bin|bytes=50000-" }, server.Requests.ToArray());
            var first = Of(pa).First(e => e.Item2 == DownLoadStatuses.IsDownloading);
            Assert.Equal(50000, first.Item3);
            Assert.Equal(a.Length, first.Item4);
        }

        [Fact]
        public void MissingFileGivesErrorAndExistingFileGivesExist()
        {
            Directory.CreateDirectory(dir);
            string missing = Path.Combine(dir, "none.bin");
            var d = Make(5, false);
            d.Download(missing, server.Prefix + "none.bin", 2);
            WaitFor(missing, DownLoadStatuses.IsDownError);
            Thread.Sleep(300);
            Assert.DoesNotContain(Of(missing), e => e.Item2 == DownLoadStatuses.IsDownCompleted);
            Assert.Equal(2, server.Requests.Count);
            Assert.False(File.Exists(missing));
            Assert.False(File.Exists(missing + ".leeonedownload"));

            string existing = Path.Combine(dir, "have.bin");
            File.WriteAllBytes(existing, new byte[7]);
            d.Download(existing, server.Prefix + "have.bin");
            Assert.Equal(Tuple.Create(existing, DownLoadStatuses.IsExist, 7L, 7L), Of(existing).Single());
            d.Stop();
        }

        [Fact]
        public void CancelStopsARunningDownloadOnceAndTheQueueGoesOn()
        {
            server.ChunkSize = 10240;
            server.ChunkDelayMs = 50;
            server.Files["/slow.bin"] = Bytes(1000000, 4);
            server.Files["/next.bin"] = Bytes(10, 5);
            string ps = Path.Combine(dir, "slow.bin"), pn = Path.Combine(dir, "next.bin");
            var d = Make(1, false);
            d.Download(ps, server.Prefix + "slow.bin");
            d.Download(pn, server.Prefix + "next.bin");
            var until = DateTime.Now.AddSeconds(10);
            while (!Of(ps).Any(e => e.Item2 == DownLoadStatuses.IsDownloading && e.Item3 > 0))
            {
                Assert.True(DateTime.Now < until);
                Thread.Sleep(10);
            }
            var t0 = DateTime.Now;
            d.Cancel(ps, server.Prefix + "slow.bin");
            Assert.True(DateTime.Now - t0 < TimeSpan.FromSeconds(5), "Cancel blocked");
            WaitFor(pn, DownLoadStatuses.IsDownCompleted, DownLoadStatuses.IsDownError);
            Thread.Sleep(300);
            d.Stop();

            var ends = Of(ps).Select(e => e.Item2).Where(x => x >= DownLoadStatuses.IsDownCompleted).ToList();
            Assert.Equal(DownLoadStatuses.IsDownCancel, Assert.Single(ends));
            Assert.False(File.Exists(ps));
            Assert.Equal(DownLoadStatuses.IsDownCompleted, Of(pn).Last().Item2);
        }

        [Fact]
        public void ADownloadStoppedBeforeItsFirstReadIsNotCompleted()
        {
            server.Files["/early.bin"] = Bytes(5000, 6);
            string pe = Path.Combine(dir, "early.bin");
            var d = Make(5, false);
            d.Stop();
            d.Download(pe, server.Prefix + "early.bin");
            WaitFor(pe, DownLoadStatuses.IsDownCancel, DownLoadStatuses.IsDownCompleted);
            Thread.Sleep(300);

            Assert.DoesNotContain(Of(pe), e => e.Item2 == DownLoadStatuses.IsDownCompleted);
            Assert.False(File.Exists(pe));
        }

        public void Dispose()
        {
            server.Dispose();
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }
    }
}
