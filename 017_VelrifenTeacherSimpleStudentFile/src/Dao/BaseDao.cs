/*
 * SQLite store for one record type T. Every BaseDao made over the same directory opens the same
 * file, so one connection (and one transaction) taken from any of them reaches all tables. The
 * table for T is created on construction when absent. Each method takes a connection; with null
 * it opens its own for that call under the locker the caller shares.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ServiceStack.OrmLite;

namespace Velrifen.TeacherSimple.StudentFile.Dao
{
    public class BaseDao<T> where T : new()
    {
        private const string DbFileName = "StudentFile.db";
        private readonly object locker;
        private readonly OrmLiteConnectionFactory dbFactory;

        public BaseDao(string dir, object locker)
        {
            this.locker = locker;
            if (OrmLiteConfig.DialectProvider == null)
            {
                OrmLiteConfig.DialectProvider = SqliteDialect.Provider;
            }
            Directory.CreateDirectory(dir);
            this.dbFactory = new OrmLiteConnectionFactory(Path.Combine(dir, DbFileName), SqliteDialect.Provider);
            Run(null, db => db.CreateTableIfNotExists<T>());
        }

        public IDbConnection OpenConnect()
        {
            return this.dbFactory.Open();
        }

        public List<T> Select(SqlExpression<T> expression, IDbConnection connection)
        {
            return Run(connection, db => db.Select(expression));
        }

        /// <summary>
        /// Returns the new row's identity (the auto-increment key, or the rowid).
        /// </summary>
        public long Add(T t, IDbConnection connection)
        {
            return Run(connection, db => db.Insert(t, selectIdentity: true));
        }

        /// <summary>
        /// Returns the count of rows written: 0 when no row has t's key.
        /// </summary>
        public int Update(T t, IDbConnection connection)
        {
            return Run(connection, db => db.Update(t));
        }

        public T SingleById(object id, IDbConnection connection)
        {
            return Run(connection, db => db.SingleById<T>(id));
        }

        public int DeleteById(object id, IDbConnection connection)
        {
            return Run(connection, db => db.DeleteById<T>(id));
        }

        public void RecreateTable(IDbConnection connection)
        {
            Run(connection, db => { db.DropAndCreateTable<T>(); return 0; });
        }

        private TResult Run<TResult>(IDbConnection connection, Func<IDbConnection, TResult> action)
        {
            if (connection != null)
            {
                return action(connection);
            }
            lock (this.locker)
            {
                using (IDbConnection db = this.dbFactory.Open())
                {
                    return action(db);
                }
            }
        }
    }
}
