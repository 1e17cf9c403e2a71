/*
 * Keeps attendance clock records (AttendanceClock) with their per-student changes
 * (AttendanceClockDetail) in the directory's database and uploads them to the school server:
 * each record not yet uploaded, oldest first, goes as one ClassBrandAdaptor.ChangeClockNormal call
 * carrying every student's new state. A record that fails counts a failure and waits RetrySeconds
 * before it is tried again; the pass ends at the first failure. Stop aborts the request in flight
 * and ends the current pass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack.OrmLite;
using Utility;
using Utility.Serialize;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.StudentFile.Dao;
using Velrifen.TeacherSimple.StudentFile.Models;

namespace Velrifen.TeacherSimple.StudentFile.Dal
{
    public class AttendanceDal
    {
        private const int RetrySeconds = 30;
        private readonly object locker = new object();
        private readonly BaseDao<AttendanceClockInfo> clockDao;
        private readonly BaseDao<AttendanceClockDetailInfo> detailDao;
        private readonly ClassBrandAdaptor classBrandAdaptor;
        private volatile bool stopping;

        public AttendanceDal(string dir)
        {
            this.clockDao = new BaseDao<AttendanceClockInfo>(dir, this.locker);
            this.detailDao = new BaseDao<AttendanceClockDetailInfo>(dir, this.locker);
            this.classBrandAdaptor = new ClassBrandAdaptor(OptionMgr.Instance.GetSettings<NetOption>().AdaptHttpUrl);
        }

        /// <summary>
        /// Stores the record and its details in one transaction; the new IDs are set on them.
        /// </summary>
        public void Add(AttendanceClockInfo attendanceClockInfo, AttendanceClockDetailInfo[] details)
        {
            lock (this.locker)
            {
                using (IDbConnection connection = this.clockDao.OpenConnect())
                {
                    IDbTransaction transaction = connection.BeginTransaction();
                    attendanceClockInfo.ID = this.clockDao.Add(attendanceClockInfo, connection);
                    foreach (AttendanceClockDetailInfo detail in details)
                    {
                        detail.ClockID = attendanceClockInfo.ID;
                        detail.ID = this.detailDao.Add(detail, connection);
                    }
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// The class's records, newest first, pageSize to a page from page 1, each with its details.
        /// </summary>
        public List<AttendanceClockData> GetList(int page, int pageSize, int classID)
        {
            lock (this.locker)
            {
                using (IDbConnection connection = this.clockDao.OpenConnect())
                {
                    SqlExpression<AttendanceClockInfo> expression = OrmLiteConfig.DialectProvider.SqlExpression<AttendanceClockInfo>();
                    expression.Where(x => x.ClassID == classID).OrderByDescending(x => x.ID).Limit((page - 1) * pageSize, pageSize);
                    List<AttendanceClockData> list = new List<AttendanceClockData>();
                    foreach (AttendanceClockInfo clock in this.clockDao.Select(expression, connection))
                    {
                        AttendanceClockData data = new AttendanceClockData();
                        data.AttendanceClock = clock;
                        data.Details = GetDetails(clock.ID, connection);
                        list.Add(data);
                    }
                    return list;
                }
            }
        }

        public void TryUpload()
        {
            long due = DateTime.Now.DateTimeToUtcS() - RetrySeconds;
            List<AttendanceClockData> clocks = new List<AttendanceClockData>();
            lock (this.locker)
            {
                using (IDbConnection connection = this.clockDao.OpenConnect())
                {
                    SqlExpression<AttendanceClockInfo> expression = OrmLiteConfig.DialectProvider.SqlExpression<AttendanceClockInfo>();
                    expression.Where(x => x.Uploaded == false && x.LastUploadTime <= due).OrderBy(x => x.ID);
                    foreach (AttendanceClockInfo clock in this.clockDao.Select(expression, connection))
                    {
                        clocks.Add(new AttendanceClockData { AttendanceClock = clock, Details = GetDetails(clock.ID, connection) });
                    }
                }
            }
            foreach (AttendanceClockData data in clocks)
            {
                if (this.stopping)
                {
                    break;
                }
                AttendanceClockInfo clock = data.AttendanceClock;
                bool uploaded = false;
                try
                {
                    AttendanceClockDetailModel[] models = data.Details.Select(x => new AttendanceClockDetailModel
                    {
                        userId = x.StuID.ToString(),
                        time = clock.Time.ToString(),
                        clockType = clock.Type.ToString(),
                        normal = x.DstNormal.ToString()
                    }).ToArray();
                    uploaded = this.classBrandAdaptor.ChangeClockNormal(models);
                }
                catch (Exception ex)
                {
                    LogMgr.Instance.LogException(ex);
                }
                if (!uploaded)
                {
                    clock.FailureCount++;
                }
                clock.Uploaded = uploaded;
                clock.LastUploadTime = DateTime.Now.DateTimeToUtcS();
                this.clockDao.Update(clock, null);
                if (!uploaded)
                {
                    break;
                }
            }
            this.stopping = false;
        }

        public void Stop()
        {
            this.stopping = true;
            this.classBrandAdaptor.Stop();
        }

        private AttendanceClockDetailInfo[] GetDetails(long clockID, IDbConnection connection)
        {
            SqlExpression<AttendanceClockDetailInfo> expression = OrmLiteConfig.DialectProvider.SqlExpression<AttendanceClockDetailInfo>();
            expression.Where(x => x.ClockID == clockID).OrderBy(x => x.ID);
            return this.detailDao.Select(expression, connection).ToArray();
        }
    }
}
