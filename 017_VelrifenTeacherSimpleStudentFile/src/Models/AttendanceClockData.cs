/*
 * Bundles one attendance clock record with its per-student detail rows, those rows split into
 * groups, and a selection flag. Each setter stores the value and raises a change notification,
 * even when the new value equals the old, so bindings refresh on every assignment.
 */
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using Utility.PropertySupport;
using Utility.Serialize;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    public class AttendanceClockData : NotificationObject
    {
        private AttendanceClockDetailInfo[] details;
        public AttendanceClockDetailInfo[] Details
        {
            get { return details; }
            set { details = value; RaisePropertyChanged(() => Details); }
        }

        /// <summary>
        /// A plain List, so adding or removing groups does not notify the view; assign a new list
        /// after changing it.
        /// </summary>
        private List<AttendanceDetailGroupModel> groups;
        public List<AttendanceDetailGroupModel> Groups
        {
            get { return groups; }
            set { groups = value; RaisePropertyChanged(() => Groups); }
        }

        private bool isChecked;
        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; RaisePropertyChanged(() => IsChecked); }
        }

        private AttendanceClockInfo attendanceClock;
        public AttendanceClockInfo AttendanceClock
        {
            get { return attendanceClock; }
            set { attendanceClock = value; RaisePropertyChanged(() => AttendanceClock); RaisePropertyChanged(() => Time); RaisePropertyChanged(() => TypeName); }
        }

        /// <summary>
        /// The record's Time (Unix seconds) as a local time and its Type's AttendanceMode display
        /// name, for the log rows to show.
        /// </summary>
        public DateTime Time
        {
            get { return attendanceClock == null ? DateTime.MinValue : attendanceClock.Time.UTCToDateTimeS(); }
        }

        public string TypeName
        {
            get
            {
                string name = null;
                if (attendanceClock != null)
                {
                    EnumHelper.GetDisplayName(typeof(AttendanceMode)).TryGetValue(attendanceClock.Type, out name);
                }
                return name;
            }
        }
    }
}
