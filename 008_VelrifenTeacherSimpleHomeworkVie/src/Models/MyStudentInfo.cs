/*
 * A student of the class: ID, name, portrait URL and seat (1-based column X and row Y, 0 for no
 * seat). Re-setting Portrait tells bound views to load the portrait again once it is on disk.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Homework.Models
{
    public class MyStudentInfo : NotificationObject
    {
        private int id;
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

        private string portrait;
        public string Portrait
        {
            get { return portrait; }
            set { portrait = value; RaisePropertyChanged(() => Portrait); }
        }

        private int x;
        public int X
        {
            get { return x; }
            set { x = value; RaisePropertyChanged(() => X); }
        }

        private int y;
        public int Y
        {
            get { return y; }
            set { y = value; RaisePropertyChanged(() => Y); }
        }
    }
}
