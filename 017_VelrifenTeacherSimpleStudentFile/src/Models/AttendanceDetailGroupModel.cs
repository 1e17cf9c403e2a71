/*
 * Groups attendance detail rows under one int Type for display.
 */
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.ObjectModel;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    public class AttendanceDetailGroupModel : NotificationObject
    {
        private int type;
        private ObservableCollection<AttendanceClockDetailInfo> details;

        /// <summary>
        /// The collection is created once here and Details has no setter, so it is never null, and
        /// bindings see adds and removes through the ObservableCollection rather than through a
        /// property change.
        /// </summary>
        public AttendanceDetailGroupModel()
        {
            details = new ObservableCollection<AttendanceClockDetailInfo>();
        }

        public int Type
        {
            get { return type; }
            set { type = value; RaisePropertyChanged(() => Type); }
        }
        public ObservableCollection<AttendanceClockDetailInfo> Details
        {
            get { return details; }
        }
    }
}
