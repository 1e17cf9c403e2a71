using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using SqliteDBUtility.Dal;
using SqliteDBUtility.Dao;
using SqliteDBUtility.Models;
using SqliteDBUtility.Service;
using Xunit;

namespace IPCommon.Tests
{
    public class LogRecordInfo : CollectionBaseInfo
    {
        public string Text { get; set; }
        public bool Uploaded { get; set; }
    }

    public class SqliteTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "sqlitedb-" + Guid.NewGuid().ToString("N"));

        public SqliteTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DaoAddsWalksUpdatesDeletesAndCompresses()
        {
            var dao = new CollectionBaseDao<LogRecordInfo>(dir);
            long first = dao.Add(new LogRecordInfo { Text = "a" });
            long second = dao.Add(new LogRecordInfo { Text = "b" });
            Assert.Equal(Path.Combine(dir, "LogRecord.db"), dao.FileFullName);
            Assert.True(File.Exists(dao.FileFullName));
            Assert.True(second > first);

            Assert.Equal("a", dao.GetNext(0).Text);
            LogRecordInfo next = dao.GetNext(first);
            Assert.Equal(second, next.ID);
            Assert.Null(dao.GetNext(second));

            next.Text = "b2";
            next.Uploaded = true;
            dao.Update(next, x => x.ID == second);
            LogRecordInfo stored = dao.GetNext(first);
            Assert.Equal("b2", stored.Text);
            Assert.True(stored.Uploaded);
            Assert.Equal("a", dao.GetNext(0).Text);

            Assert.True(dao.Delete(first));
            Assert.False(dao.Delete(first));
            Assert.Equal(second, dao.GetNext(0).ID);
            dao.CompressTable();
            Assert.Equal(second, dao.GetNext(0).ID);
        }

        class CountingDal : CollectionBaseDal
        {
            public int Uploads;
            public bool Stopped;

            public override void TryUpload()
            {
                Interlocked.Increment(ref Uploads);
            }

            public override void Stop()
            {
                Stopped = true;
            }
        }

        class UploadService : LogCollectionBaseService
        {
            public UploadService(CollectionBaseDal dal)
            {
                dic[typeof(LogRecordInfo)] = dal;
            }
        }

        [Fact]
        public void UploadLoopKeepsAskingItsDalsUntilStopped()
        {
            var dal = new CountingDal();
            var service = new UploadService(dal);
            service.StartUpload();
            SpinWait.SpinUntil(() => dal.Uploads >= 3, 5000);
            service.StopUpload();
            Assert.True(dal.Uploads >= 3);
            Assert.True(dal.Stopped);
            int after = dal.Uploads;
            Thread.Sleep(150);
            Assert.Equal(after, dal.Uploads);
        }
    }
}
