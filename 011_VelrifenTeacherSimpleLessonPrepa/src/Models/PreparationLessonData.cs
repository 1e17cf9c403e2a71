/*
 * Bindable lesson record for display. It has the same identity, title, subject and author fields
 * as PreparationLessonInfo, but each file is wrapped as PreparationLessonFileData so it carries a
 * download status, and three layout values for row and column placement are added. Each setter
 * stores its value and raises PropertyChanged for that property without comparing it to the old
 * value.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.LessonPreparation.Models
{
    public class PreparationLessonData : NotificationObject
    {
        private int id;
        private string title;
        private int subjectID;
        private int userID;
        private string realName;
        private string portrait;
        /// <summary>
        /// Holds a plain List, so adding or removing files raises no notification; only assigning a
        /// new list through Files tells bindings to refresh.
        /// </summary>
        private List<PreparationLessonFileData> files;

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

        public List<PreparationLessonFileData> Files
        {
            get { return this.files; }
            set 
            {
                this.files = value;
                RaisePropertyChanged(() => this.Files);
            }
        }

        /// <summary>
        /// Layout state kept beside the lesson data; nothing here derives it from Files.Count or
        /// from the other two layout fields.
        /// </summary>
        private int maxFileCountOfThisRow;
        public int MaxFileCountOfThisRow
        {
            get { return this.maxFileCountOfThisRow; }
            set 
            {
                this.maxFileCountOfThisRow = value;
                RaisePropertyChanged(() => this.MaxFileCountOfThisRow);
            }
        }

        private int currentColumnIndex;
        /// <summary>
        /// No range check is made: a negative or out-of-range index is stored as given.
        /// </summary>
        public int CurrentColumnIndex
        {
            get { return this.currentColumnIndex; }
            set 
            {
                this.currentColumnIndex = value;
                RaisePropertyChanged(() => this.CurrentColumnIndex);
            }
        }

        /// <summary>
        /// A double with no unit or lower bound enforced here; zero or negative widths pass through
        /// unchanged.
        /// </summary>
        private double currentWidth;
        public double CurrentWidth
        {
            get { return this.currentWidth; }
            set 
            {
                this.currentWidth = value;
                RaisePropertyChanged(() => this.CurrentWidth);
            }
        }
    }
}
