/*
 * One homework card: the homework, whether it is the checked one, its submission lists once
 * fetched, and the local path of its subject image.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Homework.Models
{
    public class MyClassHomeWorkPublishData : NotificationObject
    {
        private MyHomeWorkPublishInfo homeWorkPublish;
        public MyHomeWorkPublishInfo HomeWorkPublish
        {
            get { return homeWorkPublish; }
            set { homeWorkPublish = value; RaisePropertyChanged(() => HomeWorkPublish); }
        }

        private bool isChecked;
        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; RaisePropertyChanged(() => IsChecked); }
        }

        private MyClassHomeWorkSubmitData submitData;
        public MyClassHomeWorkSubmitData SubmitData
        {
            get { return submitData; }
            set { submitData = value; RaisePropertyChanged(() => SubmitData); }
        }

        private string subjectImageSavePath;
        public string SubjectImageSavePath
        {
            get { return subjectImageSavePath; }
            set { subjectImageSavePath = value; RaisePropertyChanged(() => SubjectImageSavePath); }
        }
    }
}
