/*
 * Holds the attendance list the log view fills, the class that view shows, and a row-height
 * callback for the list. The height depends on whether a record is expanded and on how many
 * details each punch-status group holds, so the list must lay out again whenever IsChecked
 * changes.
 */
using Velrifen.TeacherSimple.StudentFile.Models;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UIUtility;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.StudentFile.Views
{
    [Export(typeof(AttendanceLogViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AttendanceLogViewModel : NotificationObject
    {
        ObservableCollection<AttendanceClockData> attendanceLogs;

        Dictionary<int, MyStudentData> students = null;

        int classID;

        public AttendanceLogViewModel()
        {
            this.attendanceLogs = new ObservableCollection<AttendanceClockData>();
        }

        #region Property

        public ObservableCollection<AttendanceClockData> AttendanceLogs
        {
            get
            {
                return this.attendanceLogs;
            }
        }

        public Dictionary<int, MyStudentData> Students
        {
            get
            {
                return this.students;
            }
            set
            {
                this.students = value;
                this.RaisePropertyChanged(() => Students);
            }
        }

        public int ClassID { 
            get {
                return this.classID; 
            } 
            set {
                this.classID = value;
                RaisePropertyChanged(() => ClassID);
            }
        }

        /// <summary>
        /// Each read creates a new delegate that wraps OnGetItemHeightEvent.
        /// </summary>
        public GetItemHeightEventHandler GetItemHeightEvent
        {
            get
            {
                return new GetItemHeightEventHandler(OnGetItemHeightEvent);
            }
        }

        /// <summary>
        /// Every item must be an AttendanceClockData; any other item makes model null, and reading
        /// IsChecked then throws.
        /// </summary>
        private double OnGetItemHeightEvent(ItemsControl itemsControl, object obj)
        {
            AttendanceClockData model = obj as AttendanceClockData;
            // Collapsed rows are 50 high. An expanded row adds 18, then for each group ceil(count
            // / 7) lines of 30, with at least 48 per group; groups of 3 and 10 details give 50 +
            // 18 + 48 + 60 = 176.
            double height = 46 + 2 * 2;
            if (model.IsChecked)
            {
                height += LogDetailHeight;
                if(model.Groups != null)
                {
                    foreach(var item in model.Groups)
                    {
                        var h = Math.Ceiling(item.Details.Count / 7.0) * LogDetailItemHeight;
                        // A group of up to 7 details would be 30 high, so this floor raises it to
                        // 48.
                        h = Math.Max(h, 48);
                        height += h;
                    }
                }
            }
            return height;
        }

        private double LogDetailHeight
        {
            get
            {
                return 18;

            }
        }

        private double LogDetailItemHeight
        {
            get
            {
                return 30;

            }
        }

        #endregion
    }
}
