/*
 * Backs the lesson preparation view: the class, its subjects, the chosen subject and the shared
 * lessons of that subject shown so far.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using Velrifen.TeacherSimple.LessonPreparation.Models;

namespace Velrifen.TeacherSimple.LessonPreparation.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(MainViewModel))]
    public class MainViewModel : NotificationObject
    {
        private int classID;
        private MySubjectInfo currentSubject;

        public MainViewModel()
        {
            Subjects = new ObservableCollection<MySubjectInfo>();
            Lessons = new ObservableCollection<PreparationLessonData>();
        }

        public int ClassID
        {
            get { return classID; }
            set { classID = value; RaisePropertyChanged(() => ClassID); }
        }

        public ObservableCollection<MySubjectInfo> Subjects { get; private set; }

        public MySubjectInfo CurrentSubject
        {
            get { return currentSubject; }
            set { currentSubject = value; RaisePropertyChanged(() => CurrentSubject); }
        }

        public ObservableCollection<PreparationLessonData> Lessons { get; private set; }
    }
}
