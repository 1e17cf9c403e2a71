/*
 * Maps one row of the T_ScoreMoudleMapInfo table, linking a class to a score module. It is
 * Serializable, and the database assigns the int ID on insert.
 */
namespace Velrifen.TeacherSimple.StudentFile.Models
{
    using System;
    using Microsoft.Practices.Prism.ViewModel;
    using ServiceStack.DataAnnotations;

    [Alias("T_ScoreMoudleMapInfo"),Serializable()]
    public class StudentScoreMoudleMapInfo : NotificationObject
    {
        private int id;
        [AutoIncrement, PrimaryKey]
        public int ID
        {
            get { return id; }
            set { id = value; RaisePropertyChanged(() => ID); }
        }

        /// <summary>
        /// Nothing here stops the same ClassID and MoudleID pair from being stored twice.
        /// </summary>
        private int classID;
        public int ClassID
        {
            get { return classID; }
            set { classID = value; RaisePropertyChanged(() => ClassID); }
        }

        private int moudleID;
        public int MoudleID
        {
            get { return moudleID; }
            set { moudleID = value; RaisePropertyChanged(() => MoudleID); }
        }
    }
}
