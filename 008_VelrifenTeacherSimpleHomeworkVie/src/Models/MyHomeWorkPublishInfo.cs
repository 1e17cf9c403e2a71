/*
 * One published homework: its ID, text, publisher, times (Unix seconds), completion counts, image,
 * thumbnail and voice lists, and the subject image URL. Re-setting SubjectImageUrl tells bound
 * views to load the subject image again once it is on disk.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Homework.Models
{
    public class MyHomeWorkPublishInfo : NotificationObject
    {
        private int homeworkID;
        public int HomeworkID
        {
            get { return homeworkID; }
            set { homeworkID = value; RaisePropertyChanged(() => HomeworkID); }
        }

        private string content;
        public string Content
        {
            get { return content; }
            set { content = value; RaisePropertyChanged(() => Content); }
        }

        private string publisherName;
        public string PublisherName
        {
            get { return publisherName; }
            set { publisherName = value; RaisePropertyChanged(() => PublisherName); }
        }

        private long createTime;
        public long CreateTime
        {
            get { return createTime; }
            set { createTime = value; RaisePropertyChanged(() => CreateTime); }
        }

        private long endTimestamp;
        public long EndTimestamp
        {
            get { return endTimestamp; }
            set { endTimestamp = value; RaisePropertyChanged(() => EndTimestamp); }
        }

        private int completeNum;
        public int CompleteNum
        {
            get { return completeNum; }
            set { completeNum = value; RaisePropertyChanged(() => CompleteNum); }
        }

        private int totalNum;
        public int TotalNum
        {
            get { return totalNum; }
            set { totalNum = value; RaisePropertyChanged(() => TotalNum); }
        }

        private string[] imagePath;
        public string[] ImagePath
        {
            get { return imagePath; }
            set { imagePath = value; RaisePropertyChanged(() => ImagePath); }
        }

        private string[] imageThumbPath;
        public string[] ImageThumbPath
        {
            get { return imageThumbPath; }
            set { imageThumbPath = value; RaisePropertyChanged(() => ImageThumbPath); }
        }

        private MyHomeWorkVoiceInfo[] voiceData;
        public MyHomeWorkVoiceInfo[] VoiceData
        {
            get { return voiceData; }
            set { voiceData = value; RaisePropertyChanged(() => VoiceData); }
        }

        private string subjectImageUrl;
        public string SubjectImageUrl
        {
            get { return subjectImageUrl; }
            set { subjectImageUrl = value; RaisePropertyChanged(() => SubjectImageUrl); }
        }
    }
}
