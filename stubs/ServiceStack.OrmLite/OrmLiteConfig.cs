// Stand-in for ServiceStack.OrmLite's configuration, dialect and naming types (OrmLite and its SQLite dialect are
// not served): only the members the project calls. SqliteDialect.Provider opens connections through
// Microsoft.Data.Sqlite.
using System;
using System.Data;
using Microsoft.Data.Sqlite;

namespace ServiceStack.OrmLite
{
    public static class OrmLiteConfig
    {
        public static IOrmLiteDialectProvider DialectProvider { get; set; }
    }

    public interface INamingStrategy
    {
        string GetTableName(ModelDefinition modelDef);
    }

    public class OrmLiteNamingStrategyBase : INamingStrategy
    {
        public virtual string GetTableName(ModelDefinition modelDef)
        {
            return modelDef.ModelName;
        }
    }

    public interface IOrmLiteDialectProvider
    {
        INamingStrategy NamingStrategy { get; }
        IDbConnection CreateConnection(string connectionString);
        string GetQuotedName(string name);
        string GetColumnTypeDefinition(Type fieldType);
        SqlExpression<T> SqlExpression<T>();
    }

    public static class SqliteDialect
    {
        public static readonly IOrmLiteDialectProvider Provider = new SqliteOrmLiteDialectProvider();
    }

    public class SqliteOrmLiteDialectProvider : IOrmLiteDialectProvider
    {
        public SqliteOrmLiteDialectProvider()
        {
            NamingStrategy = new OrmLiteNamingStrategyBase();
        }

        public INamingStrategy NamingStrategy { get; private set; }

        /// <summary>
        /// Takes a connection string, or a bare file path (":memory:" included) as OrmLite's SQLite dialect does.
        /// </summary>
        public IDbConnection CreateConnection(string connectionString)
        {
            if (!connectionString.Contains("="))
            {
                connectionString = new SqliteConnectionStringBuilder { DataSource = connectionString, Pooling = false }.ToString();
            }
            return new SqliteConnection(connectionString);
        }

        public string GetQuotedName(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        public string GetColumnTypeDefinition(Type fieldType)
        {
            Type type = Nullable.GetUnderlyingType(fieldType) ?? fieldType;
            if (type == typeof(string) || type == typeof(char) || type == typeof(DateTime))
                return "TEXT";
            if (type == typeof(float) || type == typeof(double))
                return "REAL";
            if (type == typeof(decimal))
                return "DECIMAL";
            if (type == typeof(byte[]) || type == typeof(Guid))
                return "BLOB";
            return "INTEGER";
        }

        public SqlExpression<T> SqlExpression<T>()
        {
            return new SqlExpression<T>(this);
        }
    }
}
