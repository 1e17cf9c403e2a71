using System.Linq;
using Velrifen.TeacherSimple.StudentFile.Models;
using Velrifen.TeacherSimple.StudentFile.Views;
using Xunit;

namespace StudentFile.Tests
{
    /// <summary>
    /// The day and total leaderboards: tie ranks, which zero rows show, and reordering on a score change.
    /// </summary>
    public class RankListTests
    {
        private static RankDayModel Day(int id, int changedScore, bool changed)
        {
            return new RankDayModel { Student = new MyStudentInfo { ID = id }, ChangedScore = changedScore, Changed = changed };
        }

        private static RankTotalModel Total(int id, int totalScore)
        {
            return new RankTotalModel
            {
                StudentData = new MyStudentData { Student = new MyStudentInfo { ID = id }, StudentScore = new StudentScoreTotalInfo { UserID = id, TotalScore = totalScore } }
            };
        }

        [Fact]
        public void DayRanksShareTiesAndShowOneUntouchedZeroBetweenGainsAndLosses()
        {
            var vm = new RankListViewModel();
            // as MainView.GetDayRankList orders them: change descending, scored before untouched
            foreach (var row in new[] { Day(1, 5, true), Day(2, 5, true), Day(3, 0, true), Day(4, 0, false), Day(5, 0, false), Day(6, -2, true) })
                vm.DayRankList.Add(row);

            vm.OnDayRankInit();

            Assert.Equal(new[] { 1, 1, 3, 3, 3, 6 }, vm.DayRankList.Select(x => x.Rank).ToArray());
            Assert.Equal(new[] { true, true, true, true, false, true }, vm.DayRankList.Select(x => x.IsShow).ToArray());
            Assert.Same(vm.DayRankList[0], vm.DayRankFirst);

            var onlyGains = new RankListViewModel();
            onlyGains.DayRankList.Add(Day(1, 2, true));
            onlyGains.DayRankList.Add(Day(2, 0, false));
            onlyGains.OnDayRankInit();
            Assert.False(onlyGains.DayRankList[1].IsShow);
        }

        [Fact]
        public void TotalRanksSortByScoreKeepingTheOrderOfTies()
        {
            var vm = new RankListViewModel();
            foreach (var row in new[] { Total(1, 3), Total(2, 8), Total(3, 3), Total(4, -1) })
                vm.TotalRankList.Add(row);

            vm.OnTotalRankInit();

            Assert.Equal(new[] { 2, 1, 3, 4 }, vm.TotalRankList.Select(x => x.StudentData.Student.ID).ToArray());
            Assert.Equal(new[] { 1, 2, 2, 4 }, vm.TotalRankList.Select(x => x.Rank).ToArray());
            Assert.Equal(2, vm.TotalRankFirst.StudentData.Student.ID);
        }

        [Fact]
        public void AScoreChangeMovesTheRowJustBelowTheLastHigherScore()
        {
            var vm = new RankListViewModel();
            foreach (var row in new[] { Day(1, 5, true), Day(2, 3, true), Day(3, 2, true), Day(4, 0, false) })
                vm.DayRankList.Add(row);

            vm.OnScoreChanged(1, -4);
            Assert.Equal(new[] { 2, 3, 1, 4 }, vm.DayRankList.Select(x => x.Student.ID).ToArray());

            // a tie goes above the rows it ties with
            vm.OnScoreChanged(4, 3);
            Assert.Equal(new[] { 4, 2, 3, 1 }, vm.DayRankList.Select(x => x.Student.ID).ToArray());
            Assert.True(vm.DayRankList[0].Changed);

            vm.OnScoreChanged(3, 9);
            Assert.Equal(new[] { 3, 4, 2, 1 }, vm.DayRankList.Select(x => x.Student.ID).ToArray());
            Assert.Same(vm.DayRankList[0], vm.DayRankFirst);
        }
    }
}
