/*
 * A subject taught in a class: subject ID, its name and the teachers who teach it there.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.LessonPreparation.Models
{
    public class MySubjectInfo : NotificationObject
    {
        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; RaisePropertyChanged(() => ID); }
        }

        private string subjectName;
        public string SubjectName
        {
            get { return subjectName; }
            set { subjectName = value; RaisePropertyChanged(() => SubjectName); }
        }

        private MyTeacherInfo[] teachers;
        public MyTeacherInfo[] Teachers
        {
            get { return teachers; }
            set { teachers = value; RaisePropertyChanged(() => Teachers); }
        }
    }
}
