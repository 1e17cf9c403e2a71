using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Utility.Serialize;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.StudentFile.Models;
using Velrifen.TeacherSimple.StudentFile.Services;
using Xunit;

namespace StudentFile.Tests
{
    /// <summary>
    /// The score store and the attendance store against the stand-in school server on 127.0.0.1
    /// (sample-data.json: class 201 with students 301-303, conduct items 11 (+2) and 12 (-1)).
    /// One class: every test uses the one setting.ini and the one Data folder beside the tests.
    /// </summary>
    public class ScoreAndAttendanceTests : IDisposable
    {
        private static readonly string dataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        private readonly TestServer server;
        private readonly string attendanceDir = Path.Combine(Path.GetTempPath(), "attendance-" + Guid.NewGuid().ToString("N"));

        public ScoreAndAttendanceTests()
        {
            if (Directory.Exists(dataDir))
                Directory.Delete(dataDir, true);
            server = new TestServer();
        }

        public void Dispose()
        {
            server.Dispose();
            if (Directory.Exists(attendanceDir))
                Directory.Delete(attendanceDir, true);
        }

        private ScoreImpl SyncClass201()
        {
            var mien = new PCStudentMienAdaptor(server.Url);
            var scoreImpl = new ScoreImpl();
            scoreImpl.Sync(mien.GetMienDataByClassId(201), 201, mien.GetMienLog(201, DateTime.Now.DateTimeToUtcS()));
            return scoreImpl;
        }

        private Dictionary<string, string> ServerTotals()
        {
            return new PCStudentMienAdaptor(server.Url).GetMienDataByClassId(201).studentList.ToDictionary(x => x.userId, x => x.totalScore);
        }

        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100; i++)
            {
                if (condition())
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }

        [Fact]
        public void SyncStoresTheClassSnapshotAndSumsTheServerLogPerDay()
        {
            ScoreImpl scoreImpl = SyncClass201();

            var totals = scoreImpl.GetAllStudentScores(201).ToDictionary(x => x.UserID, x => x.TotalScore);
            Assert.Equal(new Dictionary<int, int> { { 301, 1 }, { 302, 2 }, { 303, 0 } }, totals);

            // 303 has no stored item scores: zero rows are made, and stay, with their own IDs.
            var moudles = scoreImpl.GetMoudles(201, new List<int> { 301, 303 });
            var m301 = moudles[301].Single();
            Assert.Equal("纪律", m301.Moudle.Name);
            Assert.Equal(new[] { "11:2", "12:-1" }, m301.Details.Select(x => x.Item.ID + ":" + x.Detail.Score).ToArray());
            var zeroIds = moudles[303].Single().Details.Select(x => x.Detail.ID).ToArray();
            Assert.Equal(2, zeroIds.Distinct().Count(x => x > 0));
            Assert.Equal(zeroIds, scoreImpl.GetMoudles(201, new List<int> { 303 })[303].Single().Details.Select(x => x.Detail.ID).ToArray());

            // sample log: +2 for 301 and 302 at 1709280000, -1 for 301 a day later
            Assert.Equal(new Dictionary<int, int> { { 301, 2 }, { 302, 2 } }, scoreImpl.GetScoreChanged(1709280000L.UTCToDateTimeS()));
            Assert.Equal(new Dictionary<int, int> { { 301, -1 } }, scoreImpl.GetScoreChanged(1709366400L.UTCToDateTimeS()));
        }

        [Fact]
        public void TemplatesAreAddAndDeductPhrasesWithPinyinForTheClassModulesOnly()
        {
            ScoreImpl scoreImpl = SyncClass201();
            // Class 999 has no module mapped, though items of other classes' modules are stored.
            Assert.Empty(new ScoreImpl().GetTemplates(999));

            var templates = scoreImpl.GetTemplates(201);
            Assert.Equal(new[] { "上课认真加分:True", "上课认真减分:False", "迟到加分:True", "迟到减分:False" },
                templates.Select(x => x.MatchName + ":" + x.IsAdd).ToArray());
            Assert.All(templates, x => Assert.Equal(1, x.ModuleID));
            Assert.Contains("shang4ke4ren4zhen1jia1fen1", templates[0].SimilarPinyins);
            Assert.Contains("chi2dao4jian3fen1", templates[3].SimilarPinyins);
        }

        [Fact]
        public void PointsGivenAreLoggedRaisedAndUploadedOnce()
        {
            ScoreImpl scoreImpl = SyncClass201();
            var changes = new List<string>();
            scoreImpl.OnScoreChangedEvent += (stuID, score) => changes.Add(stuID + ":" + score);
            var moudles = scoreImpl.GetMoudles(201, new List<int> { 302, 303 });
            StudentScoreDetailInfo add = moudles[303].Single().Details.Single(x => x.Item.ID == 11).Detail;
            StudentScoreDetailInfo deduct = moudles[302].Single().Details.Single(x => x.Item.ID == 11).Detail;
            StudentScoreDetailInfo late = moudles[303].Single().Details.Single(x => x.Item.ID == 12).Detail;

            // as the score view's Add and Reduce commands do
            add.Score += 2;
            scoreImpl.StudentScoreDetailChanged(add, 2, 1, 101, 201);
            deduct.Score -= 2;
            scoreImpl.StudentScoreDetailChanged(deduct, -2, 1, 101, 201);
            // "+" on item 12 (-1) applies the item: the server must move by -1 too
            late.Score += -1;
            scoreImpl.StudentScoreDetailChanged(late, -1, 1, 101, 201);

            Assert.Equal(new[] { "303:2", "302:-2", "303:-1" }, changes.ToArray());
            var stored = scoreImpl.GetMoudles(201, new List<int> { 302, 303 });
            Assert.Equal(2, stored[303].Single().Details.Single(x => x.Item.ID == 11).Detail.Score);
            Assert.Equal(0, stored[302].Single().Details.Single(x => x.Item.ID == 11).Detail.Score);

            scoreImpl.StartUpload();
            try
            {
                Assert.True(WaitFor(() => ServerTotals()["303"] == "1" && ServerTotals()["302"] == "0"));
                Thread.Sleep(1500);
                Assert.Equal("1", ServerTotals()["303"]);
                Assert.Equal("0", ServerTotals()["302"]);
            }
            finally
            {
                scoreImpl.StopUpload();
            }
            var log = new StudentMienLogAdaptor(server.Url).GetLog(1, 10, 101, 1, 201, 303);
            Assert.Equal(new[] { "上课认真", "迟到" }, log.detail.Select(x => x.mienName).OrderBy(x => x, StringComparer.Ordinal).ToArray());
        }

        [Fact]
        public void AChangeTheServerRejectsDoesNotHoldBackTheOthers()
        {
            ScoreImpl scoreImpl = SyncClass201();
            var stranger = new StudentScoreDetailInfo { StudentID = 999, ItemID = 11, MoudleID = 1, Score = 2 };
            scoreImpl.StudentScoreDetailChanged(stranger, 2, 1, 101, 201);
            StudentScoreDetailInfo add = scoreImpl.GetMoudles(201, new List<int> { 303 })[303].Single().Details.Single(x => x.Item.ID == 11).Detail;
            add.Score += 2;
            scoreImpl.StudentScoreDetailChanged(add, 2, 1, 101, 201);

            scoreImpl.StartUpload();
            try
            {
                Assert.True(WaitFor(() => ServerTotals()["303"] == "2"));
            }
            finally
            {
                scoreImpl.StopUpload();
            }
        }

        [Fact]
        public void ATotalChangeIsKeptForAStudentWithoutAStoredTotal()
        {
            ScoreImpl scoreImpl = SyncClass201();
            var total = new StudentScoreTotalInfo { UserID = 304, ClassID = 201 };
            total.TotalScore += 3;
            scoreImpl.StudentScoreChanged(total);
            total.TotalScore += 2;
            scoreImpl.StudentScoreChanged(total);

            Assert.Equal(5, scoreImpl.GetAllStudentScores(201).Single(x => x.UserID == 304).TotalScore);
        }

        [Fact]
        public void AttendanceIsStoredPagedNewestFirstAndUploaded()
        {
            var attendance = new AttendanceImpl(attendanceDir);
            long time = 1709280000;
            attendance.Add(new AttendanceClockInfo { ClassID = 201, Type = 1, Time = time },
                new[] { new AttendanceClockDetailInfo { StuID = 301, SrcNormal = 1, DstNormal = 6 }, new AttendanceClockDetailInfo { StuID = 303, SrcNormal = 0, DstNormal = 3 } });
            attendance.Add(new AttendanceClockInfo { ClassID = 202, Type = 1, Time = time }, new AttendanceClockDetailInfo[0]);
            attendance.Add(new AttendanceClockInfo { ClassID = 201, Type = 2, Time = time },
                new[] { new AttendanceClockDetailInfo { StuID = 302, SrcNormal = 0, DstNormal = 5 } });

            var first = attendance.GetList(1, 1, 201).Single();
            Assert.Equal(2, first.AttendanceClock.Type);
            Assert.Equal(new[] { 302 }, first.Details.Select(x => x.StuID).ToArray());
            var second = attendance.GetList(2, 1, 201).Single();
            Assert.Equal(1, second.AttendanceClock.Type);
            Assert.Equal(new[] { "301:1:6", "303:0:3" }, second.Details.Select(x => x.StuID + ":" + x.SrcNormal + ":" + x.DstNormal).ToArray());
            Assert.Empty(attendance.GetList(3, 1, 201));

            attendance.StartUpload();
            try
            {
                var brand = new ClassBrandAdaptor(server.Url);
                Func<int, Dictionary<string, string>> states = type => brand.GetAttendanceDetail(201, type, time).list
                    .Where(x => x.clockDetail.Length > 0).ToDictionary(x => x.userId, x => x.clockDetail.Single().normal);
                Assert.True(WaitFor(() => states(2).ContainsKey("302")));
                Assert.Equal(new Dictionary<string, string> { { "301", "6" }, { "303", "3" } }, states(1));
                Assert.Equal("5", states(2)["302"]);
            }
            finally
            {
                attendance.StopUpload();
            }
        }
    }
}
