/*
 * Maps one row of the AttendanceClock table: a clock record for a class, with its time and upload
 * bookkeeping. The database assigns ID on insert. Uploaded, LastUploadTime and FailureCount are
 * separate fields, and nothing here updates them together, so code that records an upload or a
 * failure must set each one itself.
 */
using Microsoft.Practices.Prism.ViewModel;
using ServiceStack.DataAnnotations;
using System;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    [Alias("AttendanceClock")]
    public class AttendanceClockInfo : NotificationObject
    {
        private long id;
        [AutoIncrement,PrimaryKey]
        public long ID
        {
            get { return id; }
            set { id = value; RaisePropertyChanged(() => ID); }
        }

        private int type;
        public int Type
        {
            get { return type; }
            set { type = value; RaisePropertyChanged(() => Type); }
        }

        private int classID;
        public int ClassID
        {
            get { return classID; }
            set { classID = value; RaisePropertyChanged(() => ClassID); }
        }
        
        /// <summary>
        /// Time and LastUploadTime are long numbers, not DateTime, so any conversion to a date
        /// happens outside this class.
        /// </summary>
        private long time;
        public long Time
        {
            get { return time; }
            set { time = value; RaisePropertyChanged(() => Time); }
        }

        private bool uploaded;
        public bool Uploaded
        {
            get { return uploaded; }
            set { uploaded = value; RaisePropertyChanged(() => Uploaded); }
        }

        private long lastUploadTime;
        public long LastUploadTime
        {
            get { return lastUploadTime; }
            set { lastUploadTime = value; RaisePropertyChanged(() => LastUploadTime); }
        }

        private int failureCount;
        public int FailureCount
        {
            get { return failureCount; }
            set { failureCount = value; RaisePropertyChanged(() => FailureCount); }
        }
    }
}
