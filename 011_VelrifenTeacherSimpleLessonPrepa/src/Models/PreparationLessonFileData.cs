/*
 * Pairs one lesson file's metadata with its download status so a view can bind to both. Replacing
 * LessonFile raises a single notification for LessonFile and none for the nested file's own
 * properties.
 */
using Microsoft.Practices.Prism.ViewModel;
using HttpCommon.FileDownload;

namespace Velrifen.TeacherSimple.LessonPreparation.Models
{
    public class PreparationLessonFileData : NotificationObject
    {
        private PreparationLessonFileInfo lessonFile;
        private DownLoadStatuses downLoadStatus;

        public PreparationLessonFileInfo LessonFile
        {
            get { return this.lessonFile; }
            set 
            {
                this.lessonFile = value;
                RaisePropertyChanged(() => this.LessonFile);
            }
        }

        public DownLoadStatuses DownLoadStatus
        {
            get { return this.downLoadStatus; }
            set 
            {
                this.downLoadStatus = value;
                RaisePropertyChanged(() => this.DownLoadStatus);
            }
        }
    }
}
