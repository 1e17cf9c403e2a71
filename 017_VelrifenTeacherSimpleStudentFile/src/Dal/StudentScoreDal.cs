/*
 * Uploads the queued score changes (T_ScoreLogInfo rows not yet uploaded) to the school server,
 * oldest first: a change with the sign of its item's own score through StudentMienLogAdaptor.AddScore
 * (the server applies the item), any other through SubScore (the server takes the item back). A row
 * that fails counts a failure and waits RetrySeconds before it is tried again; the
 * pass ends at the first failure. Stop aborts the request in flight and ends the current pass.
 */
using System;
using System.Collections.Generic;
using ServiceStack.OrmLite;
using Utility;
using Utility.Serialize;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.StudentFile.Dao;
using Velrifen.TeacherSimple.StudentFile.Models;

namespace Velrifen.TeacherSimple.StudentFile.Dal
{
    public class StudentScoreDal
    {
        private const int RetrySeconds = 30;
        private readonly BaseDao<StudentScoreLogInfo> studentScoreLogDao;
        private readonly BaseDao<StudentScoreItemInfo> studentScoreItemDao;
        private readonly StudentMienLogAdaptor studentMienLogAdaptor;
        private volatile bool stopping;

        public StudentScoreDal(BaseDao<StudentScoreLogInfo> studentScoreLogDao, BaseDao<StudentScoreItemInfo> studentScoreItemDao)
        {
            this.studentScoreLogDao = studentScoreLogDao;
            this.studentScoreItemDao = studentScoreItemDao;
            this.studentMienLogAdaptor = new StudentMienLogAdaptor(OptionMgr.Instance.GetSettings<NetOption>().AdaptHttpUrl);
        }

        public void TryUpload()
        {
            long due = DateTime.Now.DateTimeToUtcS() - RetrySeconds;
            SqlExpression<StudentScoreLogInfo> expression = OrmLiteConfig.DialectProvider.SqlExpression<StudentScoreLogInfo>();
            expression.Where(x => x.Uploaded == false && x.LastUploadTime <= due).OrderBy(x => x.ID);
            List<StudentScoreLogInfo> logs = this.studentScoreLogDao.Select(expression, null);
            foreach (StudentScoreLogInfo log in logs)
            {
                if (this.stopping)
                {
                    break;
                }
                bool uploaded = false;
                try
                {
                    StudentScoreItemInfo item = this.studentScoreItemDao.SingleById(log.ItemID, null);
                    if ((log.Score < 0) != (item != null && item.Score < 0))
                    {
                        this.studentMienLogAdaptor.SubScore(log.TeacherID, log.SchoolID, log.CategoryID, log.ClassID, log.ItemID, log.StudentID);
                    }
                    else
                    {
                        this.studentMienLogAdaptor.AddScore(log.TeacherID, log.SchoolID, log.CategoryID, log.ClassID, log.ItemID, log.StudentID);
                    }
                    uploaded = true;
                }
                catch (Exception ex)
                {
                    LogMgr.Instance.LogException(ex);
                    log.FailureCount++;
                }
                log.Uploaded = uploaded;
                log.LastUploadTime = DateTime.Now.DateTimeToUtcS();
                this.studentScoreLogDao.Update(log, null);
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
            this.studentMienLogAdaptor.Stop();
        }
    }
}
