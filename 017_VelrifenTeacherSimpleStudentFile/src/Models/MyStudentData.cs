/*
 * Wraps a student profile with the extra data the terminal lists need. It adds a first letter, a
 * name without mark and similar pinyin strings for name matching. It also holds the score total,
 * per-module score details, and selection and attendance state. Every setter raises change
 * notification unconditionally, so the view updates whenever any of these values is assigned.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.Generic;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    public class MyStudentData : NotificationObject
    {
        private MyStudentInfo student;
        public MyStudentInfo Student
        {
            get { return student; }
            set { student = value; RaisePropertyChanged(() => Student); }
        }
        /// <summary>
        /// A char field, so it holds '\0' until set; grouping by letter must handle rows where it
        /// was never assigned.
        /// </summary>
        private char firstLetter;
        public char FirstLetter
        {
            get { return firstLetter; }
            set { firstLetter = value; RaisePropertyChanged(() => FirstLetter); }
        }
        private string studentNameWithoutMark;
        public string StudentNameWithoutMark
        {
            get { return studentNameWithoutMark; }
            set { studentNameWithoutMark = value; RaisePropertyChanged(() => StudentNameWithoutMark); }
        }
        /// <summary>
        /// Starts null, so matching code must check it before use; adding strings to the list does
        /// not notify the view.
        /// </summary>
        private List<string> similarPinyin;
        public List<string> SimilarPinyin
        {
            get { return similarPinyin; }
            set { similarPinyin = value; RaisePropertyChanged(() => SimilarPinyin); }
        }
        private StudentScoreTotalInfo studentScore;
        public StudentScoreTotalInfo StudentScore
        {
            get { return studentScore; }
            set { studentScore = value; RaisePropertyChanged(() => StudentScore); }
        }
        /// <summary>
        /// A list of module groups, each pairing a module with its own detail rows; like the other
        /// lists here, assign a new list to refresh bindings.
        /// </summary>
        private List<StudentScoreMoudleData> scoreDetails;
        public List<StudentScoreMoudleData> ScoreDetails
        {
            get { return scoreDetails; }
            set { scoreDetails = value; RaisePropertyChanged(() => ScoreDetails); }
        }
        /// <summary>
        /// Both flags start false explicitly, which matches the bool default anyway.
        /// </summary>
        private bool firstChanged = false;
        public bool FirstChanged
        {
            get { return firstChanged; }
            set { firstChanged = value; RaisePropertyChanged(() => FirstChanged); }
        }
        private bool isChecked = false;
        public bool IsChecked
        {
            get 
            { 
                return isChecked; 
            }
            set 
            {
                isChecked = value; 
                RaisePropertyChanged(() => IsChecked); 
            }
        }
        /// <summary>
        /// AttendanceState and QueryAttendanceState are separate ints that both start at 0, so
        /// either can change without touching the other.
        /// </summary>
        private int attendanceState;
        public int AttendanceState
        {
            get { return attendanceState; }
            set { attendanceState = value; RaisePropertyChanged(() => AttendanceState); }
        }
        private int queryAttendanceState;
        public int QueryAttendanceState
        {
            get { return queryAttendanceState; }
            set { queryAttendanceState = value; RaisePropertyChanged(() => QueryAttendanceState); }
        }
    }
}
