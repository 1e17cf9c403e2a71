/*
 * One row of the submission list: a student's voice group, text or image. IsFirst and IsLast mark
 * the student's first and last rows; Tag holds the row's resource file, or for voices the list of
 * them.
 */
using Microsoft.Practices.Prism.ViewModel;
using ResourceBrowser.Models;

namespace Velrifen.TeacherSimple.Homework.Models
{
    public class ExerciseItem : NotificationObject
    {
        private MyStudentInfo student;
        public MyStudentInfo Student
        {
            get { return student; }
            set { student = value; RaisePropertyChanged(() => Student); }
        }

        private bool isFirst;
        public bool IsFirst
        {
            get { return isFirst; }
            set { isFirst = value; RaisePropertyChanged(() => IsFirst); }
        }

        private bool isLast;
        public bool IsLast
        {
            get { return isLast; }
            set { isLast = value; RaisePropertyChanged(() => IsLast); }
        }

        private ResourceFileTypes resourceFileType;
        public ResourceFileTypes ResourceFileType
        {
            get { return resourceFileType; }
            set { resourceFileType = value; RaisePropertyChanged(() => ResourceFileType); }
        }

        private object tag;
        public object Tag
        {
            get { return tag; }
            set { tag = value; RaisePropertyChanged(() => Tag); }
        }
    }
}
