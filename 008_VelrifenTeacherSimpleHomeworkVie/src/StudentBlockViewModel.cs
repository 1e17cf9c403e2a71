/*
 * Backs one seat block: its 0-based grid column X and row Y and the student seated there, or null
 * for an empty seat.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using Velrifen.TeacherSimple.Homework.Models;

namespace Velrifen.TeacherSimple.Homework.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(StudentBlockViewModel))]
    public class StudentBlockViewModel : NotificationObject
    {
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

        private MyStudentData student;
        public MyStudentData Student
        {
            get { return student; }
            set { student = value; RaisePropertyChanged(() => Student); }
        }
    }
}
