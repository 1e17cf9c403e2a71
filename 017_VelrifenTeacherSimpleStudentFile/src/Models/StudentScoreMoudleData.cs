/*
 * Groups a score module with the list of its score detail entries for display.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.Generic;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    public class StudentScoreMoudleData :NotificationObject
    {
        private StudentScoreMoudleInfo moudle;
        public StudentScoreMoudleInfo Moudle
        {
            get { return moudle; }
            set { moudle = value; RaisePropertyChanged(() => Moudle); }
        }

        /// <summary>
        /// A List, so adding entries does not notify; assign a new list to refresh bindings.
        /// </summary>
        private List<StudentScoreDetailData> details;
        public List<StudentScoreDetailData> Details
        {
            get { return details; }
            set { details = value; RaisePropertyChanged(() => Details); }
        }
    }
}
