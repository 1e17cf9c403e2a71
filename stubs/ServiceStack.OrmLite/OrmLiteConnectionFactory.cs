// Stand-in for ServiceStack.OrmLite's connection factory and connection (OrmLite is not served). The connection
// hands the transaction begun on it to every command it creates, as the SQLite provider needs.
using System.Data;

namespace ServiceStack.OrmLite
{
    public class OrmLiteConnectionFactory
    {
        public OrmLiteConnectionFactory(string connectionString, IOrmLiteDialectProvider dialectProvider)
        {
            ConnectionString = connectionString;
            DialectProvider = dialectProvider;
        }

        public string ConnectionString { get; set; }
        public IOrmLiteDialectProvider DialectProvider { get; set; }

        public IDbConnection Open()
        {
            var connection = new OrmLiteConnection(DialectProvider.CreateConnection(ConnectionString), DialectProvider);
            connection.Open();
            return connection;
        }
    }

    public class OrmLiteConnection : IDbConnection
    {
        IDbTransaction transaction;

        public OrmLiteConnection(IDbConnection dbConnection, IOrmLiteDialectProvider dialectProvider)
        {
            DbConnection = dbConnection;
            DialectProvider = dialectProvider;
        }

        public IDbConnection DbConnection { get; private set; }
        public IOrmLiteDialectProvider DialectProvider { get; private set; }

        public string ConnectionString
        {
            get { return DbConnection.ConnectionString; }
            set { DbConnection.ConnectionString = value; }
        }

        public int ConnectionTimeout { get { return DbConnection.ConnectionTimeout; } }
        public string Database { get { return DbConnection.Database; } }
        public ConnectionState State { get { return DbConnection.State; } }

        public IDbTransaction BeginTransaction()
        {
            return transaction = DbConnection.BeginTransaction();
        }

        public IDbTransaction BeginTransaction(IsolationLevel il)
        {
            return transaction = DbConnection.BeginTransaction(il);
        }

        public IDbCommand CreateCommand()
        {
            IDbCommand command = DbConnection.CreateCommand();
            // A committed or rolled back transaction no longer has a connection.
            if (transaction != null && transaction.Connection != null)
                command.Transaction = transaction;
            return command;
        }

        public void ChangeDatabase(string databaseName)
        {
            DbConnection.ChangeDatabase(databaseName);
        }

        public void Open()
        {
            DbConnection.Open();
        }

        public void Close()
        {
            DbConnection.Close();
        }

        public void Dispose()
        {
            DbConnection.Dispose();
        }
    }
}
