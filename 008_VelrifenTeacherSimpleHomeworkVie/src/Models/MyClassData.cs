/*
 * One entry of the class list: the class and whether it is the selected one.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Homework.Models
{
    public class MyClassData : NotificationObject
    {
        private MyClassInfo classData;
        public MyClassInfo ClassData
        {
            get { return classData; }
            set { classData = value; RaisePropertyChanged(() => ClassData); }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; RaisePropertyChanged(() => IsSelected); }
        }
    }
}
