/*
 * Describes one attendance time window by start, end, type and order, with change notification on
 * each field. It has no table alias.
 */
using Microsoft.Practices.Prism.ViewModel;
using ServiceStack.DataAnnotations;
using System;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    public class AttendanceMomentInfo : NotificationObject
    {
        private long startTime;
        public long StartTime
        {
            get { return startTime; }
            set { startTime = value; RaisePropertyChanged(() => StartTime); }
        }

        /// <summary>
        /// Nothing here checks that EndTime comes after StartTime, or sorts windows by Order; the
        /// code that fills these values must do both.
        /// </summary>
        private long endTime;
        public long EndTime
        {
            get { return endTime; }
            set { endTime = value; RaisePropertyChanged(() => EndTime); }
        }

        private int type;
        public int Type
        {
            get { return type; }
            set { type = value; RaisePropertyChanged(() => Type); }
        }
        private int order;
        public int Order
        {
            get { return order; }
            set { order = value; RaisePropertyChanged(() => Order); }
        }
        
    }
}
