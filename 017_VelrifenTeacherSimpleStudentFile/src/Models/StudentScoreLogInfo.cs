/*
 * Records single score entries as rows of the T_ScoreLogInfo table, each tying a student, teacher,
 * school, class, item and category to a score and a time. The Uploaded, LastUploadTime and
 * FailureCount columns keep per-row upload state alongside the score itself. Like the other
 * models, each setter raises PropertyChanged after storing its value, so bound views see every
 * change.
 */
using Microsoft.Practices.Prism.ViewModel;

using ServiceStack.DataAnnotations;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    [Alias("T_ScoreLogInfo")]
    public class StudentScoreLogInfo : NotificationObject
    {
        private long id;

        /// <summary>
        /// The database assigns ID on insert through AutoIncrement, so a new entry needs no ID of
        /// its own before it is saved; the long type leaves room for a large number of rows.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long ID
        {
            get { return id; }
            set
            {
                this.id = value;
                this.RaisePropertyChanged(() => this.ID);
            }
        }
        private int studentID;

        public int StudentID
        {
            get { return studentID; }
            set
            {
                this.studentID = value;
                this.RaisePropertyChanged(() => this.StudentID);
            }
        }
        private int teacherID;

        public int TeacherID
        {
            get { return teacherID; }
            set
            {
                this.teacherID = value;
                this.RaisePropertyChanged(() => this.TeacherID);
            }
        }
        private int schoolID;

        public int SchoolID
        {
            get { return schoolID; }
            set
            {
                this.schoolID = value;
                this.RaisePropertyChanged(() => this.SchoolID);
            }
        }
        private int itemID;

        public int ItemID
        {
            get { return itemID; }
            set
            {
                this.itemID = value;
                this.RaisePropertyChanged(() => this.ItemID);
            }
        }
        /// <summary>
        /// Time is a plain long rather than a DateTime, and no unit is fixed here, so the code that
        /// writes it and the code that reads it must agree on one.
        /// </summary>
        private long time;

        public long Time
        {
            get { return time; }
            set
            {
                this.time = value;
                this.RaisePropertyChanged(() => this.Time);
            }
        }
        private int score;

        public int Score
        {
            get { return score; }
            set
            {
                this.score = value;
                this.RaisePropertyChanged(() => this.Score);
            }
        }
        private int categoryID;

        public int CategoryID
        {
            get { return categoryID; }
            set
            {
                this.categoryID = value;
                this.RaisePropertyChanged(() => this.CategoryID);
            }
        }
        /// <summary>
        /// The field is spelled classId but the property is ClassID; OrmLite maps the public
        /// property, so the column and the change notification both use ClassID.
        /// </summary>
        private int classId;

        public int ClassID
        {
            get { return classId; }
            set
            {
                this.classId = value;
                this.RaisePropertyChanged(() => this.ClassID);
            }
        }
        /// <summary>
        /// Uploaded, LastUploadTime and FailureCount are set independently; nothing in this class
        /// resets FailureCount or updates LastUploadTime when Uploaded changes.
        /// </summary>
        private bool uploaded;

        public bool Uploaded
        {
            get { return uploaded; }
            set
            {
                this.uploaded = value;
                this.RaisePropertyChanged(() => this.Uploaded);
            }
        }
        private long lastUploadTime;

        public long LastUploadTime
        {
            get { return lastUploadTime; }
            set
            {
                this.lastUploadTime = value;
                this.RaisePropertyChanged(() => this.LastUploadTime);
            }
        }
        private int failureCount;

        public int FailureCount
        {
            get { return failureCount; }
            set
            {
                this.failureCount = value;
                this.RaisePropertyChanged(() => this.FailureCount);
            }
        }
    }
}
