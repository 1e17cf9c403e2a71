/*
 * Maps one row of the T_ScoreDetailInfo table: a student's score on one item within a module. It
 * is marked Serializable, and each setter raises change notification.
 */
namespace Velrifen.TeacherSimple.StudentFile.Models
{
    using System;
    using Microsoft.Practices.Prism.ViewModel;
    using ServiceStack.DataAnnotations;

    [Alias("T_ScoreDetailInfo"),Serializable()]
    public class StudentScoreDetailInfo : NotificationObject
    {
        private int id;
        /// <summary>
        /// An int key that the database assigns on insert.
        /// </summary>
        [AutoIncrement, PrimaryKey]
        public int ID
        {
            get { return id; }
            set { id = value; RaisePropertyChanged(() => ID); }
        }

        private int itemID;
        public int ItemID
        {
            get { return itemID; }
            set { itemID = value; RaisePropertyChanged(() => ItemID); }
        }

        /// <summary>
        /// MoudleID and ItemID are stored side by side; nothing here checks that the item belongs
        /// to that module.
        /// </summary>
        private int moudleID;
        public int MoudleID
        {
            get { return moudleID; }
            set { moudleID = value; RaisePropertyChanged(() => MoudleID); }
        }

        private int studentID;
        public int StudentID
        {
            get { return studentID; }
            set { studentID = value; RaisePropertyChanged(() => StudentID); }
        }

        /// <summary>
        /// A plain int with no range check, so negative or large values are stored as given.
        /// </summary>
        private int score;
        public int Score
        {
            get { return score; }
            set { score = value; RaisePropertyChanged(() => Score); }
        }
    }
}
