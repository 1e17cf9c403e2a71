/*
 * One row of the overall ranking, holding the full MyStudentData rather than the bare profile used
 * by the daily ranking, plus a rank and a visibility flag.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    public class RankTotalModel : NotificationObject
    {
        /// <summary>
        /// Holding MyStudentData gives the row the student's score total and details as well as the
        /// profile.
        /// </summary>
        private MyStudentData studentData;
        public MyStudentData StudentData
        {
            get { return studentData; }
            set { studentData = value; RaisePropertyChanged(() => StudentData); }
        }

        private bool isShow;
        public bool IsShow
        {
            get { return isShow; }
            set { isShow = value; RaisePropertyChanged(() => IsShow); }
        }

        private int rank;
        public int Rank
        {
            get { return rank; }
            set { rank = value; RaisePropertyChanged(() => Rank); }
        }
    }
}
