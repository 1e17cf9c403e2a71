/*
 * Holds one score log entry for display: time, teacher, data type, names, picture, score, text
 * content and voice notes. It has no table alias. Its ID is an int, unlike the long ID of the
 * stored log row, so copying a large stored ID into it would not fit. Every setter raises change
 * notification on each assignment.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    public class StudentScoreLogModel : NotificationObject
    {
        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; RaisePropertyChanged(() => ID); }
        }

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

        /// <summary>
        /// A plain int; nothing here restricts its values.
        /// </summary>
        private int dataType;
        public int DataType
        {
            get { return dataType; }
            set { dataType = value; RaisePropertyChanged(() => DataType); }
        }

        private string teacherName;
        public string TeacherName
        {
            get { return teacherName; }
            set { teacherName = value; RaisePropertyChanged(() => TeacherName); }
        }

        private string mienName;
        public string MienName
        {
            get { return mienName; }
            set { mienName = value; RaisePropertyChanged(() => MienName); }
        }

        private string categoryName;
        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; RaisePropertyChanged(() => CategoryName); }
        }

        private string pic;
        public string Pic
        {
            get { return pic; }
            set { pic = value; RaisePropertyChanged(() => Pic); }
        }

        /// <summary>
        /// A plain int with no range or sign check.
        /// </summary>
        private int score;
        public int Score
        {
            get { return score; }
            set { score = value; RaisePropertyChanged(() => Score); }
        }

        /// <summary>
        /// An array of voice notes. Replacing an element does not notify the view, but each note
        /// raises its own Tick changes while it plays, so a playing note updates without
        /// reassigning the array.
        /// </summary>
        private StudentScoreLogVoiceModel[] voice;
        public StudentScoreLogVoiceModel[] Voice
        {
            get { return voice; }
            set { voice = value; RaisePropertyChanged(() => Voice); }
        }

        /// <summary>
        /// Stays null until assigned, for example when a log has no text.
        /// </summary>
        private string content;
        public string Content
        {
            get { return content; }
            set { content = value; RaisePropertyChanged(() => Content); }
        }
    }
}
