/*
 * One row of a daily ranking: a student, their rank, whether and by how much their score changed,
 * and whether the row is shown.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    public class RankDayModel : NotificationObject
    {
        private MyStudentInfo student;
        public MyStudentInfo Student
        {
            get { return student; }
            set { student = value; RaisePropertyChanged(() => Student); }
        }
        /// <summary>
        /// Rank is set from outside; this model neither computes it nor keeps it consistent with
        /// other rows.
        /// </summary>
        private int rank;
        public int Rank
        {
            get { return rank; }
            set { rank = value; RaisePropertyChanged(() => Rank); }
        }
        /// <summary>
        /// Changed and ChangedScore are independent, so a row can carry a nonzero ChangedScore
        /// while Changed is false.
        /// </summary>
        private bool changed;
        public bool Changed
        {
            get { return changed; }
            set { changed = value; RaisePropertyChanged(() => Changed); }
        }
        private int changedScore;
        public int ChangedScore
        {
            get { return changedScore; }
            set { changedScore = value; RaisePropertyChanged(() => ChangedScore); }
        }
        private bool isShow;
        public bool IsShow
        {
            get { return isShow; }
            set { isShow = value; RaisePropertyChanged(() => IsShow); }
        }
    }
}
