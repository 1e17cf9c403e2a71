/*
 * Lesson record with a title, subject, author name and portrait, whose files are
 * PreparationLessonFileInfo. It matches PreparationLessonData field for field, except that its
 * files carry no download status and it has no layout values; no conversion between the two
 * appears here. Each setter stores its value and raises PropertyChanged, even when the value is
 * unchanged.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.LessonPreparation.Models
{
    public class PreparationLessonInfo : NotificationObject
    {
        private int id;
        private string title;
        private int subjectID;
        /// <summary>
        /// UserID and RealName are set separately, so nothing here keeps the name matching the
        /// user.
        /// </summary>
        private int userID;
        private string realName;
        private string portrait;
        /// <summary>
        /// A plain List: Add or Remove on it is not announced, so bindings update only when a new
        /// list is assigned to Files. Null is accepted.
        /// </summary>
        private List<PreparationLessonFileInfo> files;

        public int ID
        {
            get { return this.id; }
            set 
            {
                this.id = value;
                RaisePropertyChanged(() => this.ID);
            }
        }

        public string Title
        {
            get { return this.title; }
            set 
            {
                this.title = value;
                RaisePropertyChanged(() => this.Title);
            }
        }

        public int SubjectID
        {
            get { return this.subjectID; }
            set
            {
                this.subjectID = value;
                RaisePropertyChanged(() => this.SubjectID);
            }
        }

        public int UserID
        {
            get { return this.userID; }
            set 
            {
                this.userID = value; 
                RaisePropertyChanged(() => this.UserID);
            }
        }

        public string RealName
        {
            get { return this.realName; }
            set 
            {
                this.realName = value;
                RaisePropertyChanged(() => this.RealName);
            }
        }

        public string Portrait
        {
            get { return this.portrait; }
            set 
            {
                this.portrait = value;
                RaisePropertyChanged(() => this.Portrait);
            }
        }

        public List<PreparationLessonFileInfo> Files
        {
            get { return this.files; }
            set 
            {
                this.files = value;
                RaisePropertyChanged(() => this.Files);
            }
        }
    }
}
