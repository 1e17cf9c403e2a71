/*
 * Maps one row of the T_ScoreItemInfo table: a named score item in a module, with a sort position,
 * a score value and a picture string.
 */
namespace Velrifen.TeacherSimple.StudentFile.Models
{
    using System;
    using Microsoft.Practices.Prism.ViewModel;
    using ServiceStack.DataAnnotations;


    [Alias("T_ScoreItemInfo"),Serializable()]
    public class StudentScoreItemInfo : NotificationObject
    {
        private int id;
        /// <summary>
        /// Unlike the other tables here, ID has PrimaryKey but no AutoIncrement, so the caller must
        /// supply a unique ID before inserting; a duplicate ID fails the insert on the key.
        /// </summary>
        [PrimaryKey]
        public int ID
        {
            get { return id; }
            set { id = value; RaisePropertyChanged(() => ID); }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; RaisePropertyChanged(() => Name); }
        }
        
        private int moudleID;
        public int MoudleID
        {
            get { return moudleID; }
            set { moudleID = value; RaisePropertyChanged(() => MoudleID); }
        }

        /// <summary>
        /// Sort is only stored; nothing here orders items by it.
        /// </summary>
        private int sort;
        public int Sort
        {
            get { return sort; }
            set { sort = value; RaisePropertyChanged(() => Sort); }
        }

        private int score;
        public int Score
        {
            get { return score; }
            set { score = value; RaisePropertyChanged(() => Score); }
        }

        private string pic;
        public string Pic
        {
            get { return pic; }
            set { pic = value; RaisePropertyChanged(() => Pic); }
        }
    }
}
