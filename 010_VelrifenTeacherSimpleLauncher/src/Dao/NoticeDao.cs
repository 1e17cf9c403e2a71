/*
 * Keeps the received class notices in Notice.db inside the given folder, one row per NoticeInfo,
 * through OrmLite's SQLite dialect. The table is created on first use. Pages run from the newest
 * notice down: GetFirst gives a device's newest page, GetNext the page below a given ID.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using ServiceStack.OrmLite;
using Velrifen.TeacherSimple.Launcher.Models;

namespace Velrifen.TeacherSimple.Launcher.Dao
{
    public class NoticeDao
    {
        /// <summary>
        /// Notices read per page.
        /// </summary>
        private const int PageSize = 20;
        private readonly object locker = new object();
        private readonly string catalog;
        private OrmLiteConnectionFactory dbFactory;

        public NoticeDao(string dir)
        {
            catalog = dir;
        }

        private IDbConnection Open()
        {
            if (dbFactory == null)
            {
                if (OrmLiteConfig.DialectProvider == null)
                {
                    OrmLiteConfig.DialectProvider = SqliteDialect.Provider;
                }
                Directory.CreateDirectory(catalog);
                dbFactory = new OrmLiteConnectionFactory(Path.Combine(catalog, "Notice.db"), SqliteDialect.Provider);
                using (IDbConnection db = dbFactory.Open())
                {
                    db.CreateTableIfNotExists<NoticeInfo>();
                }
            }
            return dbFactory.Open();
        }

        /// <summary>
        /// Stores the notice and gives it the new row's ID, which is also returned.
        /// </summary>
        public int Add(NoticeInfo notice)
        {
            lock (locker)
            {
                using (IDbConnection db = Open())
                {
                    notice.ID = db.Insert(notice, selectIdentity: true);
                }
            }
            return (int)notice.ID;
        }

        public int Edit(NoticeInfo notice)
        {
            lock (locker)
            {
                using (IDbConnection db = Open())
                {
                    return db.Update(notice);
                }
            }
        }

        public int Delete(long id)
        {
            lock (locker)
            {
                using (IDbConnection db = Open())
                {
                    return db.DeleteById<NoticeInfo>(id);
                }
            }
        }

        /// <summary>
        /// Returns the count of notices deleted with that IM message id.
        /// </summary>
        public int DeleteByMsgID(string msgID)
        {
            lock (locker)
            {
                using (IDbConnection db = Open())
                {
                    return db.Delete<NoticeInfo>(x => x.MsgID == msgID);
                }
            }
        }

        public List<NoticeInfo> GetFirst(int deviceID)
        {
            lock (locker)
            {
                using (IDbConnection db = Open())
                {
                    return db.Select(SqliteDialect.Provider.SqlExpression<NoticeInfo>()
                        .Where(x => x.DeviceID == deviceID).OrderByDescending(x => x.ID).Limit(PageSize));
                }
            }
        }

        /// <summary>
        /// The page of the device's notices older than (below) the given ID, newest first.
        /// </summary>
        public List<NoticeInfo> GetNext(int deviceID, long id)
        {
            lock (locker)
            {
                using (IDbConnection db = Open())
                {
                    return db.Select(SqliteDialect.Provider.SqlExpression<NoticeInfo>()
                        .Where(x => x.DeviceID == deviceID && x.ID < id).OrderByDescending(x => x.ID).Limit(PageSize));
                }
            }
        }
    }
}
