/*
 * Maps one row of the T_ScoreLogDetailInfo table: a log entry for a score given to a student, with
 * time, teacher, item and module names, picture and score. The teacher, item and module names are
 * copied in as strings next to the IDs. So a log row reads on its own even if the source names
 * change later.
 */
namespace Velrifen.TeacherSimple.StudentFile.Models
{
	using ServiceStack.DataAnnotations;
    using Microsoft.Practices.Prism.ViewModel;

	[Alias("T_ScoreLogDetailInfo")]
	public class StudentScoreLogDetailInfo : NotificationObject
	{
        private long id;
        /// <summary>
        /// A long key that the database assigns on insert.
        /// </summary>
        [AutoIncrement, PrimaryKey]
		public long ID
        {
            get { return id; }
            set { id = value; RaisePropertyChanged(() => ID); }
        }

        private int studentID;
        public int StudentID
        {
            get { return studentID; }
            set { studentID = value; RaisePropertyChanged(() => StudentID); }
        }

        /// <summary>
        /// A long number, not DateTime, so conversion to a date happens elsewhere.
        /// </summary>
        private long createTime;
        public long CreateTime
        {
            get { return createTime; }
            set { createTime = value; RaisePropertyChanged(() => CreateTime); }
        }

        private int teacherID;
        public int TeacherID
        {
            get { return teacherID; }
            set { teacherID = value; RaisePropertyChanged(() => TeacherID); }
        }

        private string teacherName;
        public string TeacherName
        {
            get { return teacherName; }
            set { teacherName = value; RaisePropertyChanged(() => TeacherName); }
        }

        private string itemName;
        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; RaisePropertyChanged(() => ItemName); }
        }

        private string moduleName;
        public string ModuleName
        {
            get { return moduleName; }
            set { moduleName = value; RaisePropertyChanged(() => ModuleName); }
        }

        private string pic;
        public string Pic
        {
            get { return pic; }
            set { pic = value; RaisePropertyChanged(() => Pic); }
        }

        /// <summary>
        /// Stored as given, with no range or sign check.
        /// </summary>
        private int score;
        public int Score
        {
            get { return score; }
            set { score = value; RaisePropertyChanged(() => Score); }
        }
	}
}
