using System;
using System.IO;
using System.Linq;
using Velrifen.TeacherSimple.Launcher.Dao;
using Velrifen.TeacherSimple.Launcher.Models;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// The notice store as LauncherModule uses it, in a fresh temporary folder.
    /// </summary>
    public class NoticeDaoTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "NoticeDaoTests-" + Guid.NewGuid().ToString("N"), "test");
        private readonly NoticeDao dao;

        public NoticeDaoTests()
        {
            dao = new NoticeDao(dir);
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(dir), true);
        }

        private NoticeInfo Notice(int deviceID, string msgID)
        {
            return new NoticeInfo { ClassID = 201, DeviceID = deviceID, MsgID = msgID, Msg = "消息" + msgID, FromID = "im101", MsgType = 0 };
        }

        [Fact]
        public void NoticesArePagedNewestFirstPerDevice()
        {
            long lastID = 0;
            for (int i = 1; i <= 25; i++)
            {
                var notice = Notice(7, "m" + i);
                Assert.True(dao.Add(notice) > 0);
                Assert.True(notice.ID > lastID);
                lastID = notice.ID;
                dao.Add(Notice(8, "other" + i));
            }

            var first = dao.GetFirst(7);
            Assert.Equal(Enumerable.Range(6, 20).Reverse().Select(i => "m" + i), first.Select(x => x.MsgID));
            Assert.Equal("消息m25", first[0].Msg);
            Assert.Equal("im101", first[0].FromID);

            var next = dao.GetNext(7, first.Last().ID);
            Assert.Equal(new[] { "m5", "m4", "m3", "m2", "m1" }, next.Select(x => x.MsgID));
            Assert.Empty(dao.GetNext(7, next.Last().ID));
            Assert.Empty(dao.GetFirst(9));
        }

        [Fact]
        public void EditDeleteAndRevokeChangeTheStore()
        {
            var video = Notice(7, "v1");
            video.MsgType = 2;
            dao.Add(video);
            var text = Notice(7, "t1");
            dao.Add(text);
            dao.Add(Notice(7, "t2"));

            video.Rotation = 90;
            dao.Edit(video);
            Assert.Equal(90, dao.GetFirst(7).Single(x => x.MsgID == "v1").Rotation);

            dao.Delete(text.ID);
            Assert.Equal(1, dao.DeleteByMsgID("t2"));
            Assert.Equal(0, dao.DeleteByMsgID("t2"));
            Assert.Equal(new[] { "v1" }, dao.GetFirst(7).Select(x => x.MsgID));
        }
    }
}
