/*
 * A student in the submission view, selected when the student has handed the homework in.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Homework.Models
{
    public class MyStudentData : NotificationObject
    {
        private MyStudentInfo student;
        public MyStudentInfo Student
        {
            get { return student; }
            set { student = value; RaisePropertyChanged(() => Student); }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; RaisePropertyChanged(() => IsSelected); }
        }
    }
}
