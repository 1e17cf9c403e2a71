/*
 * Holds a student's basic profile and seat position, with change notification on every field so
 * views bound to it update on each assignment.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    public class MyStudentInfo : NotificationObject
    {
        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; RaisePropertyChanged(() => ID); }
        }

        /// <summary>
        /// Name and UserName are independent strings; nothing here derives one from the other.
        /// </summary>
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; RaisePropertyChanged(() => Name); }
        }

        private string userName;
        public string UserName
        {
            get { return userName; }
            set { userName = value; RaisePropertyChanged(() => UserName); }
        }

        /// <summary>
        /// Portrait is stored as a string; nothing here loads or checks it.
        /// </summary>
        private string portrait;
        public string Portrait
        {
            get { return portrait; }
            set { portrait = value; RaisePropertyChanged(() => Portrait); }
        }

        private int classID;
        public int ClassID
        {
            get { return classID; }
            set { classID = value; RaisePropertyChanged(() => ClassID); }
        }

        private int x;
        /// <summary>
        /// DefaultValue(0) is only metadata and does not set the field; X is 0 anyway as the int
        /// default, and the same holds for Y.
        /// </summary>
        [DefaultValue(0)]
        public int X
        {
            get { return x; } 
            set { x = value; RaisePropertyChanged(() => X); } 
        }

        private int y;
        [DefaultValue(0)]
        public int Y
        {
            get { return y; }
            set { y = value; RaisePropertyChanged(() => Y); }
        }
    }
}
