/*
 * Stores attendance clock records and uploads them in the background. Add and GetList pass
 * straight to an AttendanceDal built over the given directory. StartUpload starts one worker
 * thread that calls TryUpload on that dal every 400 ms until StopUpload clears the flag. Both
 * methods check isStarted under the same lock, so repeated starts or stops do nothing. StopUpload
 * calls Stop on the dal before it joins the thread.
 */
namespace Velrifen.TeacherSimple.StudentFile.Services
{
    using Velrifen.TeacherSimple.StudentFile.Dal;
    using Velrifen.TeacherSimple.StudentFile.Models;
    using System.Collections.Generic;
    using System.Threading;
    using Utility.ThreadSupport;

    public class AttendanceImpl
    {
        private readonly object locker = new object();
        private AttendanceDal attendanceDal;
        private bool isStarted;
        private Thread thread;

        public AttendanceImpl(string dir)
        {
            this.attendanceDal = new AttendanceDal(dir);
        }

        public void Add(AttendanceClockInfo attendanceClockInfo, AttendanceClockDetailInfo[] details)
        {
            this.attendanceDal.Add(attendanceClockInfo, details);
        }

        public void StartUpload()
        {
            lock (this.locker)
            {
                if (!this.isStarted)
                {
                    this.isStarted = true;
                    this.thread = new Thread(new ThreadStart(this.Loop));
                    this.thread.Start();
                }
            }
        }

        public void StopUpload()
        {
            lock (this.locker)
            {
                if (this.isStarted)
                {
                    this.isStarted = false;
                    this.attendanceDal.Stop();
                    ThreadHelper.ThreadJoin(this.thread, 0x2710);
                }
            }
        }

        public List<AttendanceClockData> GetList(int page, int pageSize, int classID)
        {
            return this.attendanceDal.GetList(page, pageSize, classID);
        }

        private void Loop()
        {
            // The flag is checked once per pass, so after StopUpload the thread finishes its
            // current TryUpload and sleep before it exits.
            while (this.isStarted)
            {
                this.attendanceDal.TryUpload();
                Thread.Sleep(400);
            }
        }
    }
}
