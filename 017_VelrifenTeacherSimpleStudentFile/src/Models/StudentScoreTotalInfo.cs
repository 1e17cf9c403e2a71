/*
 * Stores one running score total per student in the T_ScoreTotalInfo table through OrmLite, with
 * the student's class, name and portrait kept next to the number. Every setter assigns its field
 * and then raises PropertyChanged, so WPF bindings refresh on each write, even when the value is
 * unchanged.
 */
using Microsoft.Practices.Prism.ViewModel;

using ServiceStack.DataAnnotations;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    [Alias("T_ScoreTotalInfo")]
    public class StudentScoreTotalInfo : NotificationObject
    {
        private int userID;

        /// <summary>
        /// UserID is the primary key, so the table holds at most one total row per user; inserting
        /// a second row with the same UserID breaks the key.
        /// </summary>
        [PrimaryKey]
        public int UserID
        {
            get { return userID; }
            set
            {
                this.userID = value;
                this.RaisePropertyChanged(() => this.UserID);
            }
        }
        private int classID;

        public int ClassID
        {
            get { return classID; }
            set
            {
                this.classID = value;
                this.RaisePropertyChanged(() => this.ClassID);
            }
        }
        private string realName;

        public string RealName
        {
            get { return realName; }
            set
            {
                this.realName = value;
                this.RaisePropertyChanged(() => this.RealName);
            }
        }
        private string portrait;

        public string Portrait
        {
            get { return portrait; }
            set
            {
                this.portrait = value;
                this.RaisePropertyChanged(() => this.Portrait);
            }
        }
        private int totalScore;

        public int TotalScore
        {
            get { return totalScore; }
            set
            {
                this.totalScore = value;
                this.RaisePropertyChanged(() => this.TotalScore);
            }
        }
    }
}
