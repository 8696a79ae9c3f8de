// Stand-in for SQL Server: SQL Server can't be had here, so this ADO.NET provider takes the T-SQL
// that the code sends and hands it on to SQLite (Mono.Data.Sqlite). Registered under a provider name
// in the settings (web.config); the program never names it.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed class StandInFactory : DbProviderFactory
    {
        public static readonly StandInFactory Instance = new StandInFactory();

        public override DbConnection CreateConnection()
        {
            return new StandInConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new StandInCommand(new SqliteCommand());
        }

        public override DbParameter CreateParameter()
        {
            // Gives a SqliteParameter, whereas SQL Server's own provider gives a SqlParameter, so
            // SQL Server-specific parameter settings such as SqlDbType are not available on it.
            return new SqliteParameter();
        }

        // Runs a T-SQL script file, as sqlcmd would: SqlServerStandIn.exe "Data Source=file.db" script.sql
        public static int Main(string[] args)
        {
            using (DbConnection conn = Instance.CreateConnection())
            {
                conn.ConnectionString = args[0];
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                cmd.CommandText = File.ReadAllText(args[1]);
                cmd.ExecuteNonQuery();
            }
            return 0;
        }
    }

    public sealed class StandInConnection : DbConnection
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();

        public override string ConnectionString
        {
            get { return Inner.ConnectionString; }
            set { Inner.ConnectionString = value; }
        }

        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }

        public override void ChangeDatabase(string databaseName)
        {
            Inner.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            Inner.Open();
            // SQL Server waits for a lock; SQLite by default fails at once when another connection writes
            using (SqliteCommand cmd = new SqliteCommand("PRAGMA busy_timeout = 10000", Inner))
            {
                cmd.ExecuteNonQuery();
            }
        }

        public override void Close()
        {
            Inner.Close();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // The requested isolationLevel is ignored and SQLite's default transaction is begun,
            // whereas SqlConnection starts the transaction at the level asked for.
            return new StandInTransaction(this, Inner.BeginTransaction());
        }

        protected override DbCommand CreateDbCommand()
        {
            return new StandInCommand(new SqliteCommand()) { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class StandInTransaction : DbTransaction
    {
        private readonly StandInConnection connection;
        internal readonly SqliteTransaction Inner;

        internal StandInTransaction(StandInConnection connection, SqliteTransaction inner)
        {
            this.connection = connection;
            this.Inner = inner;
        }

        protected override DbConnection DbConnection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
        public override void Commit() { Inner.Commit(); }
        public override void Rollback() { Inner.Rollback(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class StandInCommand : DbCommand
    {
        private readonly SqliteCommand inner;
        private StandInConnection connection;
        private StandInTransaction transaction;

        internal StandInCommand(SqliteCommand inner)
        {
            this.inner = inner;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return inner.CommandTimeout; }
            set { inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return inner.CommandType; }
            set { inner.CommandType = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return inner.UpdatedRowSource; }
            set { inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                connection = (StandInConnection)value;
                inner.Connection = connection == null ? null : connection.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set
            {
                transaction = (StandInTransaction)value;
                inner.Transaction = transaction == null ? null : transaction.Inner;
            }
        }

        public override void Cancel() { inner.Cancel(); }
        /// <summary>
        /// Does nothing in this stub, whereas SqlCommand.Prepare creates a prepared version of the
        /// command on the server.
        /// </summary>
        public override void Prepare() { }

        protected override DbParameter CreateDbParameter()
        {
            return inner.CreateParameter();
        }

        private SqliteCommand Translated()
        {
            inner.CommandText = TSqlTranslator.Translate(CommandText);
            return inner;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Translated().ExecuteReader(behavior);
        }

        public override int ExecuteNonQuery()
        {
            return Translated().ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return Translated().ExecuteScalar();
        }
    }
}
