/*
 * Generic SQLite store for one record type T, kept in a file inside the given directory. Every
 * public method first calls Init. On first use, Init picks the file name, builds the connection
 * factory and creates the table. Each method then takes the instance lock and opens a fresh
 * connection for that single operation. GetNext lets a caller step through records by passing the
 * last ID it handled, starting from 0.
 */
using System;
using System.Linq;
using ServiceStack.OrmLite;
using System.IO;
using System.Data;
using System.Linq.Expressions;
using Utility;
using ServiceStack.Data;
using SqliteDBUtility.Models;
using SqliteDBUtility.Helper;

namespace SqliteDBUtility.Dao
{
    public class CollectionBaseDao<T> where T : CollectionBaseInfo, new()
    {
        public string FileFullName { get; protected set; }
        protected readonly object locker = new object();
        protected OrmLiteConnectionFactory dbFactory;
        protected bool isInited = false;
        protected string catalog;

        public CollectionBaseDao(string dir)
        {
            catalog = dir;
        }

        protected void Init()
        {
            if (!isInited)
            {
                lock (locker)
                {
                    if (!isInited)
                    {
                        OrmLiteHelper.Instance.Init();
                        // The file name comes from the type name, with a trailing "Info" replaced
                        // by ".db": LogRecordInfo gives LogRecord.db. A name without that suffix,
                        // or one that is exactly "Info", is used unchanged and gets no extension.
                        string tail = "Info";
                        string dbName = typeof(T).Name;
                        string fileName = dbName;
                        if (dbName.Length > tail.Length && dbName.Substring(dbName.Length - tail.Length) == tail)
                        {
                            fileName = dbName.Substring(0, dbName.Length - tail.Length) + ".db";                            
                        }
                        FileFullName = Path.Combine(catalog, fileName);
                        dbFactory = new OrmLiteConnectionFactory(FileFullName, SqliteDialect.Provider);
                        // The table is created before isInited is set. Other callers wait on the
                        // lock until then, so none uses the factory before the table exists.
                        InitDB(dbFactory);
                        isInited = true;                            
                    }
                }
            }
        }

        /// <summary>
        /// Overridable; by default it only creates the table for T when it is absent.
        /// </summary>
        protected virtual void InitDB(OrmLiteConnectionFactory connectionFactory)
        {
            using (IDbConnection db = connectionFactory.Open())
            {
                db.CreateTableIfNotExists<T>();
            }
        }                

        public void Update(T t, Expression<Func<T, bool>> where)
        {
            Init();
            lock (locker)
            {
                using (IDbConnection db = dbFactory.Open())
                {
                    db.Update(t, where);
                }
            }
        }

        public long Add(T t)
        {
            long newid = 0;
            Init();
            lock(locker)
            {
                using (IDbConnection db = dbFactory.Open())
                {
                    // selectIdentity: true makes Insert return the generated auto-increment ID.
                    newid = db.Insert(t, selectIdentity: true);
                }
            }
            return newid;
        }

        public T GetNext(long previousID)
        {
            T t = default(T);
            Init();
            lock (locker)
            {
                using (IDbConnection db = dbFactory.Open())
                {
                    // Returns null when no record has an ID above previousID, which ends a walk
                    // through the records.
                    t = db.Single<T>(x => x.ID > previousID);
                }
            }
            return t;
        }       

        public bool Delete(long id)
        {
            bool success = false;
            Init();
            lock (locker)
            {
                using (IDbConnection db = dbFactory.Open())
                {
                    // DeleteById returns the count of removed rows, so false means no row had that
                    // id.
                    if (db.DeleteById<T>(id) > 0)
                    {
                        success = true;
                    }
                }
            }
            return success;
        }

        public void CompressTable()
        {
            Init();
            lock(locker)
            {
                using (IDbConnection db = dbFactory.Open())
                {
                    using (IDbCommand dbCmd = db.OpenCommand())
                    {
                        // Resolves the table name through the dialect's naming strategy, so it
                        // matches the name that CreateTableIfNotExists used.
                        string tableName = dbCmd.GetDialectProvider().NamingStrategy.GetTableName(typeof(T).GetModelMetadata());
                        dbCmd.ExecNonQuery("vacuum");
                    }
                }
            }
        }
    }
}
