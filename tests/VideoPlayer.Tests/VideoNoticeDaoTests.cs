using System;
using System.IO;
using System.Linq;
using Velrifen.TeacherSimple.VideoPlayer.Dao;
using Velrifen.TeacherSimple.VideoPlayer.Models;
using Xunit;

namespace VideoPlayer.Tests
{
    public class VideoNoticeDaoTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "videonotice-" + Guid.NewGuid().ToString("N"), "Data");

        public void Dispose()
        {
            string root = Path.GetDirectoryName(dir);
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        static VideoNoticeInfo Notice(string device, int classID, long msgID, long timeSpan)
        {
            return new VideoNoticeInfo { BrandDeviceID = device, ClassID = classID, MsgID = msgID, TimeSpan = timeSpan, LocalTime = timeSpan, PlayTime = timeSpan / 1000, Title = "t" + msgID, Url = "http://127.0.0.1/" + msgID };
        }

        [Fact]
        public void StoresEachNoticeOnceAndListsTheNewestOfItsDeviceAndClass()
        {
            var dao = new VideoNoticeDao(dir);
            Assert.True(dao.Add(Notice("d1", 7, 601, 1709251200000)) > 0);
            Assert.True(dao.Add(Notice("d1", 7, 602, 1709337600000)) > 0);
            Assert.True(dao.Add(Notice("d1", 7, -70, 1709400000000)) > 0);
            Assert.Equal(0, dao.Add(Notice("d1", 7, 601, 1709251200000)));
            // The same message for another class or device is its own notice.
            Assert.True(dao.Add(Notice("d1", 8, 601, 1709251200000)) > 0);
            Assert.True(dao.Add(Notice("d2", 7, 601, 1709251200000)) > 0);
            Assert.True(File.Exists(Path.Combine(dir, "VideoNotice.db")));

            var first = dao.GetFirst("d1", 7, 2);
            Assert.Equal(new long[] { -70, 602 }, first.Select(x => x.MsgID).ToArray());
            Assert.Equal("t602", first[1].Title);
            Assert.Equal("http://127.0.0.1/602", first[1].Url);
            Assert.Equal(1709337600, first[1].PlayTime);
            Assert.Equal(3, dao.GetFirst("d1", 7, 20).Count);
        }

        [Fact]
        public void ClearEmptiesTheStoreSoTheSameNoticesAreNewAgain()
        {
            var dao = new VideoNoticeDao(dir);
            dao.Add(Notice("d1", 7, 601, 1709251200000));
            dao.Add(Notice("d1", 8, 602, 1709337600000));

            dao.Clear();

            Assert.Empty(dao.GetFirst("d1", 7, 20));
            Assert.Empty(dao.GetFirst("d1", 8, 20));
            Assert.True(dao.Add(Notice("d1", 7, 601, 1709251200000)) > 0);
        }
    }
}
