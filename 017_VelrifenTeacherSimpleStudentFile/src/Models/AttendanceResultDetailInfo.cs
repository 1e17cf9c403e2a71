/*
 * Holds one attendance result entry: a result text, a Normal int and a Type, each raising change
 * notification when set.
 */
using Microsoft.Practices.Prism.ViewModel;
using System;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    public class AttendanceResultDetailInfo : NotificationObject
    {
        /// <summary>
        /// Result stays null until it is assigned.
        /// </summary>
        private string result;
        public string Result
        {
            get { return result; }
            set { result = value; RaisePropertyChanged(() => Result); }
        }
        
        private int normal;
        public int Normal
        {
            get { return normal; }
            set { normal = value; RaisePropertyChanged(() => Normal); }
        }

        private int type;
        public int Type
        {
            get { return type; }
            set { type = value; RaisePropertyChanged(() => Type); }
        }
    }
}
