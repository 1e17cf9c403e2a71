using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using UpgradeDownloadCommon.Models;
using UpgradeDownloadCommon.MyUtility;
using Xunit;

namespace HttpCommon.Tests
{
    /// <summary>Records what FileUpdater and HttpFileDownloader report.</summary>
    class Callback : IUpdateCallback
    {
        public readonly ConcurrentQueue<UpdateStatuses> Statuses = new ConcurrentQueue<UpdateStatuses>();
        public readonly ConcurrentQueue<double> Reports = new ConcurrentQueue<double>();
        public Exception Error;
        public void Report(double value) { Reports.Enqueue(value); }
        public void OnMessage(int currentCount, int totalCount, FileConfig fileConfig, UpdateStatuses updateStatus) { Statuses.Enqueue(updateStatus); }
        public void OnError(Exception ex) { Error = ex; }
        public void OnMax(double max) { }
    }

    // UpYun.PreUrl and the TimeAdaptor URLs are static settings, so these tests share one class and run in turn.
    public class UpgradeTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "up-" + Guid.NewGuid().ToString("N"));
        private readonly FileServer server = new FileServer();

        public UpgradeTests()
        {
            UpYun.PreUrl = server.Prefix.TrimEnd('/');
            TimeAdaptor.QQTimeUrl = server.Prefix + "qq";
            TimeAdaptor.VelrifenTimeUrl = server.Prefix + "{0}/time";
        }

        static string Md5(byte[] b)
        {
            using (var md5 = MD5.Create()) return BitConverter.ToString(md5.ComputeHash(b)).Replace("-", "");
        }

        static byte[] Zip(string entry, byte[] content)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipOutputStream(ms))
            {
                zip.PutNextEntry(new ZipEntry(entry));
                zip.Write(content, 0, content.Length);
                zip.CloseEntry();
            }
            return ms.ToArray();
        }

        /// <summary>Serves version.json, files.json and one zip per file under pkg/; returns the file list.</summary>
        private FileModel Publish(params Tuple<string, string, byte[]>[] files)
        {
            var model = new FileModel { Catalog = "pkg", Files = files.Select(f => new FileConfig { Catalog = f.Item1, Name = f.Item2, MD5 = Md5(f.Item3) }).ToList() };
            for (int i = 0; i < files.Length; i++)
            {
                byte[] zip = Zip(files[i].Item2, files[i].Item3);
                model.Files[i].CompressMD5 = Md5(zip);
                model.Files[i].CompressSize = zip.Length;
                server.Files["/pkg/" + files[i].Item1 + "/" + files[i].Item2 + model.Files[i].MD5 + ".zip"] = zip;
            }
            server.Files["/version.json"] = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new VersionModel { Version = "2", ServerFileListName = "files.json", PackageVersion = 2 }));
            server.Files["/files.json"] = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(model));
            return model;
        }

        private bool Go(Callback cb, string exe)
        {
            return new FileUpdater(new TimeAdaptor()).Go("version.json", false, true, exe, Path.Combine(root, "down"), Path.Combine(root, "install"),
                "app.exe", "data", new HttpFileDownloader(cb), cb, new BackgroundWorker { WorkerSupportsCancellation = true });
        }

        [Fact]
        public void GoReplacesChangedProgramFilesAndKeepsCurrentOnes()
        {
            byte[] app = Encoding.UTF8.GetBytes("new app"), lib = Encoding.UTF8.GetBytes("same lib"), data = Encoding.UTF8.GetBytes("data");
            Publish(Tuple.Create("", "app.exe", app), Tuple.Create("lib", "a.dll", lib), Tuple.Create("data", "d.dat", data));
            string exe = Path.Combine(root, "exe");
            Directory.CreateDirectory(Path.Combine(exe, "lib"));
            File.WriteAllText(Path.Combine(exe, "app.exe"), "old app");
            File.WriteAllBytes(Path.Combine(exe, "lib", "a.dll"), lib);
            var cb = new Callback();

            Assert.False(Go(cb, exe));

            Assert.Null(cb.Error);
            Assert.Equal(UpdateStatuses.Completed, cb.Statuses.Last());
            Assert.Equal(app, File.ReadAllBytes(Path.Combine(exe, "app.exe")));
            Assert.Equal(lib, File.ReadAllBytes(Path.Combine(exe, "lib", "a.dll")));
            Assert.False(File.Exists(Path.Combine(exe, "data", "d.dat")));
            Assert.False(Directory.Exists(Path.Combine(root, "install")));
            Assert.False(Directory.Exists(Path.Combine(root, "down")));
            var zips = server.Requests.Where(r => r.Contains(".zip")).ToList();
            Assert.Single(zips);
            Assert.Contains("app.exe", zips[0]);
        }

        [Fact]
        public void GoKeepsDownloadedDataFilesInTheInstallCatalog()
        {
            byte[] app = Encoding.UTF8.GetBytes("app"), data = Encoding.UTF8.GetBytes("data");
            Publish(Tuple.Create("", "app.exe", app), Tuple.Create("data", "d.dat", data));
            server.Files["/version.json"] = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new VersionModel { Version = "2", ServerFileListName = "files.json", ServerUpdateListName = "update.json", PackageVersion = 2 }));
            server.Files["/update.json"] = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new FileModel { Catalog = "pkg", Files = new System.Collections.Generic.List<FileConfig>() }));
            string exe = Path.Combine(root, "exe");
            Directory.CreateDirectory(exe);
            var cb = new Callback();

            Assert.False(new FileUpdater(new TimeAdaptor()).Go("version.json", false, false, exe, Path.Combine(root, "down"), Path.Combine(root, "install"),
                "app.exe", "data", new HttpFileDownloader(cb), cb, new BackgroundWorker { WorkerSupportsCancellation = true }));

            Assert.Null(cb.Error);
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(root, "install", "data", "d.dat")));
            Assert.Equal(app, File.ReadAllBytes(Path.Combine(root, "install", "app.exe")));
        }

        [Fact]
        public void GoReportsAnErrorWhenAZipIsMissing()
        {
            Publish(Tuple.Create("", "app.exe", new byte[] { 1, 2, 3 }));
            server.Files.Remove(server.Files.Keys.Single(k => k.EndsWith(".zip")));
            string exe = Path.Combine(root, "exe");
            Directory.CreateDirectory(exe);
            var cb = new Callback();

            Assert.True(Go(cb, exe));

            Assert.NotNull(cb.Error);
            Assert.Equal(3, server.Requests.Count(r => r.Contains(".zip")));
            Assert.DoesNotContain(UpdateStatuses.Completed, cb.Statuses);
            Assert.False(File.Exists(Path.Combine(exe, "app.exe")));
        }

        [Fact]
        public void HttpFileDownloaderResumesFromTheTempFileAndReplacesAnOlderFile()
        {
            byte[] content = FileDownloaderTests.Bytes(100000, 7);
            server.Files["/big.zip"] = content;
            string save = Path.Combine(root, "big.zip");
            Directory.CreateDirectory(root);
            File.WriteAllBytes(save + ".leeonedownload", content.Take(40000).ToArray());
            File.WriteAllBytes(save, new byte[3]);
            var cb = new Callback();

            Assert.True(new HttpFileDownloader(cb).GetFile(server.Prefix + "big.zip", save));

            Assert.Equal(content, File.ReadAllBytes(save));
            Assert.Equal(new[] { "/big.zip|bytes=40000-" }, server.Requests.ToArray());
            Assert.Equal(100d, cb.Reports.Last());
            Assert.True(cb.Reports.First() > 40);
        }

        [Fact]
        public void TimeAdaptorReadsBothTimeSources()
        {
            server.Files["/qq"] = Encoding.UTF8.GetBytes("2024-05-06 07:08:09\n");
            server.Files["/home/time"] = Encoding.UTF8.GetBytes("{\"data\":{\"timestamp\":1700000000}}");
            var t = new TimeAdaptor();
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), t.GetFromQQ());
            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc).ToLocalTime(), t.GetFromVelrifen());
            server.Files.Remove("/qq");
            Assert.Null(t.GetFromQQ());
        }

        [Fact]
        public void UpYunSignsThePathWithTheExpiryTime()
        {
            var dt = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // expiry = dt + 10 minutes in Unix seconds, as the CDN's token format takes it
            string expiry = "1704067800";
            string sign;
            using (var md5 = MD5.Create())
                sign = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes("YOUR_UPYUN_TOKEN_KEY&" + expiry + "&/pkg/a.zip"))).Replace("-", "").ToLower().Substring(12, 8);
            Assert.Equal(UpYun.PreUrl + "/pkg/a.zip?_upt=" + sign + expiry, new UpYun().GetUrl(dt, "pkg/a.zip"));
        }

        public void Dispose()
        {
            server.Dispose();
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }
    }
}
