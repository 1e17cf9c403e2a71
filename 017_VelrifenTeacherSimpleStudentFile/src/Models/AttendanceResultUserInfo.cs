/*
 * Pairs a user ID with that user's array of attendance result details.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    public class AttendanceResultUserInfo : NotificationObject
    {
        /// <summary>
        /// An array, so replacing an element does not notify; assign a new array to refresh
        /// bindings.
        /// </summary>
        private AttendanceResultDetailInfo[] detail;
        public AttendanceResultDetailInfo[] Detail
        {
            get { return detail; }
            set { detail = value; RaisePropertyChanged(() => Detail); }
        }
        

        private int userID;
        public int UserID
        {
            get { return userID; }
            set { userID = value; RaisePropertyChanged(() => UserID); }
        }
        
    }
}
