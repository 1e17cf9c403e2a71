// Stand-in for ServiceStack.OrmLite's IDbConnection and IDbCommand extensions (OrmLite is not served): table
// creation, insert, update, select and delete of T's rows, every value passed as a command parameter.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;

namespace ServiceStack.OrmLite
{
    public static class OrmLiteApi
    {
        public static IDbCommand OpenCommand(this IDbConnection dbConn)
        {
            return dbConn.CreateCommand();
        }

        public static IOrmLiteDialectProvider GetDialectProvider(this IDbCommand dbCmd)
        {
            return OrmLiteConfig.DialectProvider ?? SqliteDialect.Provider;
        }

        public static int ExecNonQuery(this IDbCommand dbCmd, string sql)
        {
            dbCmd.CommandText = sql;
            return dbCmd.ExecuteNonQuery();
        }

        /// <summary>
        /// True when the table was created, false when it was already there.
        /// </summary>
        public static bool CreateTableIfNotExists<T>(this IDbConnection dbConn)
        {
            using (IDbCommand cmd = dbConn.CreateCommand())
            {
                cmd.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @name";
                AddParameter(cmd, "@name", Dialect(dbConn).NamingStrategy.GetTableName(typeof(T).GetModelMetadata()));
                if (Convert.ToInt64(cmd.ExecuteScalar()) > 0)
                    return false;
            }
            CreateTable<T>(dbConn);
            return true;
        }

        public static void CreateTable<T>(this IDbConnection dbConn)
        {
            IOrmLiteDialectProvider dialect = Dialect(dbConn);
            ModelDefinition model = typeof(T).GetModelMetadata();
            var columns = model.FieldDefinitions.Select(f => dialect.GetQuotedName(f.FieldName) + " "
                + dialect.GetColumnTypeDefinition(f.FieldType)
                + (f.IsPrimaryKey ? " PRIMARY KEY" : "") + (f.AutoIncrement ? " AUTOINCREMENT" : ""));
            Exec(dbConn, "CREATE TABLE " + Table(dbConn, typeof(T)) + " (" + string.Join(", ", columns) + ")");
        }

        public static void DropTable<T>(this IDbConnection dbConn)
        {
            Exec(dbConn, "DROP TABLE IF EXISTS " + Table(dbConn, typeof(T)));
        }

        public static void DropAndCreateTable<T>(this IDbConnection dbConn)
        {
            DropTable<T>(dbConn);
            CreateTable<T>(dbConn);
        }

        /// <summary>
        /// Auto-increment columns are left to the database. With selectIdentity the new row's id is returned,
        /// otherwise the count of rows inserted.
        /// </summary>
        public static long Insert<T>(this IDbConnection dbConn, T obj, bool selectIdentity = false)
        {
            IOrmLiteDialectProvider dialect = Dialect(dbConn);
            List<FieldDefinition> fields = typeof(T).GetModelMetadata().FieldDefinitions.Where(f => !f.AutoIncrement).ToList();
            long count;
            using (IDbCommand cmd = dbConn.CreateCommand())
            {
                cmd.CommandText = "INSERT INTO " + Table(dbConn, typeof(T))
                    + " (" + string.Join(", ", fields.Select(f => dialect.GetQuotedName(f.FieldName))) + ") VALUES ("
                    + string.Join(", ", fields.Select((f, i) => "@p" + i)) + ")";
                for (int i = 0; i < fields.Count; i++)
                    AddParameter(cmd, "@p" + i, fields[i].PropertyInfo.GetValue(obj, null));
                count = cmd.ExecuteNonQuery();
            }
            if (!selectIdentity)
                return count;
            using (IDbCommand cmd = dbConn.CreateCommand())
            {
                cmd.CommandText = "SELECT last_insert_rowid()";
                return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Writes every other column of the row whose primary key is obj's.
        /// </summary>
        public static int Update<T>(this IDbConnection dbConn, T obj)
        {
            ModelDefinition model = typeof(T).GetModelMetadata();
            return UpdateWhere(dbConn, obj, true, Dialect(dbConn).GetQuotedName(model.PrimaryKey.FieldName) + " = @key",
                cmd => AddParameter(cmd, "@key", model.PrimaryKey.PropertyInfo.GetValue(obj, null)));
        }

        /// <summary>
        /// Writes every column but the auto-increment one into the rows matching where (all rows when null).
        /// </summary>
        public static int Update<T>(this IDbConnection dbConn, T item, Expression<Func<T, bool>> where)
        {
            if (where == null)
                return UpdateWhere(dbConn, item, false, null, cmd => { });
            var expression = new SqlExpression<T>(Dialect(dbConn)).Where(where);
            return UpdateWhere(dbConn, item, false, expression.WhereExpression, expression.AddParameters);
        }

        public static T Single<T>(this IDbConnection dbConn, Expression<Func<T, bool>> predicate)
        {
            return Select(dbConn, new SqlExpression<T>(Dialect(dbConn)).Where(predicate).Limit(1)).FirstOrDefault();
        }

        public static T SingleById<T>(this IDbConnection dbConn, object idValue)
        {
            return SelectByKey<T>(dbConn, idValue).FirstOrDefault();
        }

        public static List<T> Select<T>(this IDbConnection dbConn)
        {
            return Select(dbConn, new SqlExpression<T>(Dialect(dbConn)));
        }

        public static List<T> Select<T>(this IDbConnection dbConn, Expression<Func<T, bool>> predicate)
        {
            return Select(dbConn, new SqlExpression<T>(Dialect(dbConn)).Where(predicate));
        }

        public static List<T> Select<T>(this IDbConnection dbConn, SqlExpression<T> expression)
        {
            using (IDbCommand cmd = dbConn.CreateCommand())
            {
                expression.PrepareSelect(cmd);
                return Read<T>(cmd);
            }
        }

        public static int DeleteById<T>(this IDbConnection dbConn, object id)
        {
            ModelDefinition model = typeof(T).GetModelMetadata();
            using (IDbCommand cmd = dbConn.CreateCommand())
            {
                cmd.CommandText = "DELETE FROM " + Table(dbConn, typeof(T)) + " WHERE "
                    + Dialect(dbConn).GetQuotedName(model.PrimaryKey.FieldName) + " = @key";
                AddParameter(cmd, "@key", id);
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes the rows whose primary key is among those of the rows matching where.
        /// </summary>
        public static int Delete<T>(this IDbConnection dbConn, Expression<Func<T, bool>> where)
        {
            int count = 0;
            ModelDefinition model = typeof(T).GetModelMetadata();
            foreach (T row in Select(dbConn, where))
                count += DeleteById<T>(dbConn, model.PrimaryKey.PropertyInfo.GetValue(row, null));
            return count;
        }

        public static int DeleteAll<T>(this IDbConnection dbConn)
        {
            return Exec(dbConn, "DELETE FROM " + Table(dbConn, typeof(T)));
        }

        internal static void AddParameter(IDbCommand cmd, string name, object value)
        {
            IDbDataParameter p = cmd.CreateParameter();
            p.ParameterName = name;
            if (value == null)
                p.Value = DBNull.Value;
            else if (value.GetType().IsEnum)
                p.Value = Convert.ToInt64(value);
            else
                p.Value = value;
            cmd.Parameters.Add(p);
        }

        static List<T> SelectByKey<T>(IDbConnection dbConn, object idValue)
        {
            ModelDefinition model = typeof(T).GetModelMetadata();
            IOrmLiteDialectProvider dialect = Dialect(dbConn);
            using (IDbCommand cmd = dbConn.CreateCommand())
            {
                cmd.CommandText = "SELECT " + string.Join(", ", model.FieldDefinitions.Select(f => dialect.GetQuotedName(f.FieldName)))
                    + " FROM " + Table(dbConn, typeof(T)) + " WHERE " + dialect.GetQuotedName(model.PrimaryKey.FieldName) + " = @key";
                AddParameter(cmd, "@key", idValue);
                return Read<T>(cmd);
            }
        }

        static int UpdateWhere<T>(IDbConnection dbConn, T obj, bool skipKey, string whereSql, Action<IDbCommand> addWhereParameters)
        {
            IOrmLiteDialectProvider dialect = Dialect(dbConn);
            List<FieldDefinition> fields = typeof(T).GetModelMetadata().FieldDefinitions
                .Where(f => !f.AutoIncrement && !(skipKey && f.IsPrimaryKey)).ToList();
            using (IDbCommand cmd = dbConn.CreateCommand())
            {
                cmd.CommandText = "UPDATE " + Table(dbConn, typeof(T)) + " SET "
                    + string.Join(", ", fields.Select((f, i) => dialect.GetQuotedName(f.FieldName) + " = @u" + i))
                    + (whereSql == null ? "" : " WHERE " + whereSql);
                for (int i = 0; i < fields.Count; i++)
                    AddParameter(cmd, "@u" + i, fields[i].PropertyInfo.GetValue(obj, null));
                addWhereParameters(cmd);
                return cmd.ExecuteNonQuery();
            }
        }

        static List<T> Read<T>(IDbCommand cmd)
        {
            ModelDefinition model = typeof(T).GetModelMetadata();
            var list = new List<T>();
            using (IDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    T row = Activator.CreateInstance<T>();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        FieldDefinition field = model.FieldDefinitions[i];
                        object value = reader.GetValue(i);
                        if (value != null && !(value is DBNull))
                            field.PropertyInfo.SetValue(row, FromDb(value, field.FieldType), null);
                    }
                    list.Add(row);
                }
            }
            return list;
        }

        static object FromDb(object value, Type fieldType)
        {
            Type type = Nullable.GetUnderlyingType(fieldType) ?? fieldType;
            if (type.IsEnum)
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (type == typeof(bool))
                return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            if (type == typeof(Guid))
                return value is byte[] ? new Guid((byte[])value) : new Guid(value.ToString());
            if (type == typeof(DateTime) && value is string)
                return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
            if (type == typeof(byte[]))
                return value;
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        static int Exec(IDbConnection dbConn, string sql)
        {
            using (IDbCommand cmd = dbConn.CreateCommand())
            {
                return cmd.ExecNonQuery(sql);
            }
        }

        static IOrmLiteDialectProvider Dialect(IDbConnection dbConn)
        {
            var ormLite = dbConn as OrmLiteConnection;
            return ormLite != null ? ormLite.DialectProvider : OrmLiteConfig.DialectProvider ?? SqliteDialect.Provider;
        }

        static string Table(IDbConnection dbConn, Type type)
        {
            IOrmLiteDialectProvider dialect = Dialect(dbConn);
            return dialect.GetQuotedName(dialect.NamingStrategy.GetTableName(type.GetModelMetadata()));
        }
    }
}
