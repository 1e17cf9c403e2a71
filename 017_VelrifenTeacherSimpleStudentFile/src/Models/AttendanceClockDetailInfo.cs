/*
 * Maps one row of the AttendanceClockDetail table through OrmLite's Alias and holds per-student
 * values under a clock record. ClockID is a long, the same type as AttendanceClockInfo.ID, which
 * lets a detail row point at a clock record.
 */
namespace Velrifen.TeacherSimple.StudentFile.Models
{
    using Microsoft.Practices.Prism.ViewModel;
    using ServiceStack.DataAnnotations;

    [Alias("AttendanceClockDetail")]
    public class AttendanceClockDetailInfo : NotificationObject
    {
        private long id;
        /// <summary>
        /// AutoIncrement means the database assigns ID on insert, so new rows leave it at 0.
        /// </summary>
        [AutoIncrement, PrimaryKey]
        public long ID
        {
            get { return id; }
            set { id = value; RaisePropertyChanged(() => ID); }
        }

        private long clockID;
        public long ClockID
        {
            get { return clockID; }
            set { clockID = value; RaisePropertyChanged(() => ClockID); }
        }

        private int stuID;
        public int StuID
        {
            get { return stuID; }
            set { stuID = value; RaisePropertyChanged(() => StuID); }
        }

        /// <summary>
        /// SrcNormal and DstNormal are plain ints with no range check, so any value is stored and
        /// notified as given.
        /// </summary>
        private int srcNormal;
        public int SrcNormal
        {
            get { return srcNormal; }
            set { srcNormal = value; RaisePropertyChanged(() => SrcNormal); }
        }

        private int dstNormal;
        public int DstNormal
        {
            get { return dstNormal; }
            set { dstNormal = value; RaisePropertyChanged(() => DstNormal); }
        }
    }
}
