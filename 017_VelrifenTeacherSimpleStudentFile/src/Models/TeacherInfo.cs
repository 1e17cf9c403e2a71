/*
 * Holds a teacher's user ID, real name and school ID as bindable properties, filled from and
 * copied back to UserModel by the TinyMapper bindings in MapHelper.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    /// <summary>
    /// 班主任资料  
    /// </summary>
    public class TeacherInfo : NotificationObject
    {
        private int userID;

        public int UserID
        {
            get { return userID; }
            set
            {
                this.userID = value;
                this.RaisePropertyChanged(() => this.UserID);
            }
        }
        private string realName;

        public string RealName
        {
            get { return realName; }
            set
            {
                this.realName = value;
                this.RaisePropertyChanged(() => this.RealName);
            }
        }
        private int schoolId;

        /// <summary>
        /// The backing field is schoolId while the property is SchoolID; MapHelper binds
        /// UserModel.schoolId to this property, not to the field.
        /// </summary>
        public int SchoolID
        {
            get { return schoolId; }
            set
            {
                this.schoolId = value;
                this.RaisePropertyChanged(() => this.SchoolID);
            }
        }
    }
}
