/*
 * The students who have and have not completed one homework.
 */
using System.Collections.ObjectModel;

namespace Velrifen.TeacherSimple.Homework.Models
{
    public class MyClassHomeWorkSubmitData
    {
        public MyClassHomeWorkSubmitData()
        {
            Completed = new ObservableCollection<MyStudentInfo>();
            NoCompleted = new ObservableCollection<MyStudentInfo>();
        }

        public ObservableCollection<MyStudentInfo> Completed { get; private set; }

        public ObservableCollection<MyStudentInfo> NoCompleted { get; private set; }
    }
}
