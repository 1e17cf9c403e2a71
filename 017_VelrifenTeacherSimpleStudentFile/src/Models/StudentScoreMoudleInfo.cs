/*
 * Lists score categories in the T_ScoreMoudleInfo table as pairs of an ID and a display name, with
 * change notification on both.
 */
using Microsoft.Practices.Prism.ViewModel;
using ServiceStack.DataAnnotations;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    [Alias("T_ScoreMoudleInfo")]
    public class StudentScoreMoudleInfo : NotificationObject
    {
        private int id;
        /// <summary>
        /// ID is a primary key without AutoIncrement, so each category's ID must be set before
        /// saving.
        /// </summary>
        [PrimaryKey]
        public int ID
        {
            get { return id; }
            set {
                this.id = value;
                this.RaisePropertyChanged(() => this.ID);
            }
        }

        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                this.name = value;
                this.RaisePropertyChanged(() => this.Name);
            }
        }
    }
}
