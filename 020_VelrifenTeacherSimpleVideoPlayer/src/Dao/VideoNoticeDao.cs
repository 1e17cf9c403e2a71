/*
 * SQLite store of the video notices, in VideoNotice.db inside the given directory (made if absent).
 * Built like SqliteDBUtility's CollectionBaseDao: the first call creates the file and the table,
 * and each call takes the lock and opens its own connection.
 */
using ServiceStack.OrmLite;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Velrifen.TeacherSimple.VideoPlayer.Models;

namespace Velrifen.TeacherSimple.VideoPlayer.Dao
{
    public class VideoNoticeDao
    {
        private readonly object locker = new object();
        private readonly string catalog;
        private OrmLiteConnectionFactory dbFactory;

        public VideoNoticeDao(string dir)
        {
            catalog = dir;
        }

        public string FileFullName { get; private set; }

        private void Init()
        {
            if (dbFactory != null)
                return;
            Directory.CreateDirectory(catalog);
            FileFullName = Path.Combine(catalog, "VideoNotice.db");
            var factory = new OrmLiteConnectionFactory(FileFullName, SqliteDialect.Provider);
            using (IDbConnection db = factory.Open())
            {
                db.CreateTableIfNotExists<VideoNoticeInfo>();
            }
            dbFactory = factory;
        }

        /// <summary>
        /// Stores the notice once per device, class and message id: the new row's ID, or 0 when it
        /// was already stored.
        /// </summary>
        public long Add(VideoNoticeInfo info)
        {
            lock (locker)
            {
                Init();
                using (IDbConnection db = dbFactory.Open())
                {
                    if (db.Single<VideoNoticeInfo>(x => x.BrandDeviceID == info.BrandDeviceID && x.ClassID == info.ClassID && x.MsgID == info.MsgID) != null)
                        return 0;
                    long id = db.Insert(info, selectIdentity: true);
                    info.ID = id;
                    return id;
                }
            }
        }

        /// <summary>
        /// The newest count notices of the device and class, newest (largest TimeSpan) first.
        /// </summary>
        public List<VideoNoticeInfo> GetFirst(string deviceID, int classID, int count)
        {
            lock (locker)
            {
                Init();
                using (IDbConnection db = dbFactory.Open())
                {
                    return db.Select(SqliteDialect.Provider.SqlExpression<VideoNoticeInfo>()
                        .Where(x => x.BrandDeviceID == deviceID && x.ClassID == classID)
                        .OrderByDescending(x => x.TimeSpan)
                        .Limit(count));
                }
            }
        }

        /// <summary>
        /// Removes every stored notice.
        /// </summary>
        public void Clear()
        {
            lock (locker)
            {
                Init();
                using (IDbConnection db = dbFactory.Open())
                {
                    db.DeleteAll<VideoNoticeInfo>();
                }
            }
        }
    }
}
