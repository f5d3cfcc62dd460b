// Stand-in for the phone's SQL Server CE 3.5 engine: the ADO.NET types that LINQ to SQL asks for under
// "System.Data.SqlServerCe.3.5", handing the work to Mono.Data.Sqlite. The database file is the
// connection string's Data Source, relative to the current directory (the isolated storage).
using System.Collections;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        public override DbConnection CreateConnection()
        {
            return new SqlCeConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new SqlCeCommand();
        }

        public override DbParameter CreateParameter()
        {
            // Returns a SqliteParameter, where the real factory returns a SqlCeParameter, so code
            // that casts the result to SqlCeParameter fails here.
            return new SqliteParameter();
        }
    }

    public sealed class SqlCeEngine : IDisposable
    {
        readonly string connectionString;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>Creates the empty database file that the Data Source names.</summary>
        public void CreateDatabase()
        {
            // The Data Source is used as a plain file path with no isostore: handling, unlike the
            // phone's engine, which maps that prefix into the app's isolated storage; an existing
            // file gives an IOException here, where the real engine throws a SqlCeException.
            string path = (string)new DbConnectionStringBuilder { ConnectionString = connectionString }["Data Source"];
            if (File.Exists(path))
                throw new IOException("The database file already exists: " + path);
            string folder = Path.GetDirectoryName(path);
            if (folder != "")
                Directory.CreateDirectory(folder);
            SqliteConnection.CreateFile(path);
        }

        public void Dispose()
        {
        }
    }

    public sealed class SqlCeConnection : DbConnection
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();

        public override string ConnectionString
        {
            get { return Inner.ConnectionString; }
            set { Inner.ConnectionString = value; }
        }

        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return "3.5"; } }
        public override ConnectionState State { get { return Inner.State; } }
        protected override DbProviderFactory DbProviderFactory { get { return SqlCeProviderFactory.Instance; } }

        public override void Open()
        {
            Inner.Open();
        }

        public override void Close()
        {
            Inner.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            Inner.ChangeDatabase(databaseName);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // The isolationLevel argument is ignored and SQLite's default transaction is begun,
            // while the real SqlCeConnection honours the requested level.
            return new SqlCeTransaction(this, Inner.BeginTransaction());
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlCeCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class SqlCeTransaction : DbTransaction
    {
        readonly SqlCeConnection connection;
        internal readonly SqliteTransaction Inner;

        internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        protected override DbConnection DbConnection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }

        public override void Commit()
        {
            Inner.Commit();
        }

        public override void Rollback()
        {
            Inner.Rollback();
        }
    }

    /// <summary>
    /// Runs SQL CE's dialect on SQLite. Three things differ for LINQ to SQL's tables: an Identity
    /// column is SQLite's INTEGER PRIMARY KEY, a rowversion (Timestamp) column gets a fresh value on
    /// insert, and @@IDENTITY is last_insert_rowid().
    /// </summary>
    public sealed class SqlCeCommand : DbCommand
    {
        readonly SqliteCommand inner = new SqliteCommand();
        SqlCeConnection connection;
        SqlCeTransaction transaction;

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

        public override UpdateRowSource UpdatedRowSource
        {
            get { return inner.UpdatedRowSource; }
            set { inner.UpdatedRowSource = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                connection = (SqlCeConnection)value;
                inner.Connection = connection == null ? null : connection.Inner;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set
            {
                transaction = (SqlCeTransaction)value;
                inner.Transaction = transaction == null ? null : transaction.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }

        SqliteCommand Prepared()
        {
            inner.CommandText = CommandText
                .Replace("INT NOT NULL Identity", "INTEGER NOT NULL")
                .Replace("] Timestamp", "] BLOB DEFAULT (randomblob(8))")
                .Replace("@@IDENTITY", "last_insert_rowid()");
            return inner;
        }

        public override int ExecuteNonQuery()
        {
            return Prepared().ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return Prepared().ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return new SqlCeDataReader(Prepared().ExecuteReader(behavior));
        }

        protected override DbParameter CreateDbParameter()
        {
            return inner.CreateParameter();
        }

        /// <summary>
        /// Does nothing here, where the real SqlCeCommand.Prepare prepares the command on the data
        /// source before it runs.
        /// </summary>
        public override void Prepare()
        {
        }

        public override void Cancel()
        {
            inner.Cancel();
        }
    }

    /// <summary>The rows of a query, as SQLite's reader gives them.</summary>
    public sealed class SqlCeDataReader : DbDataReader
    {
        readonly SqliteDataReader inner;

        internal SqlCeDataReader(SqliteDataReader inner)
        {
            this.inner = inner;
        }

        public override int Depth { get { return inner.Depth; } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override object this[int ordinal] { get { return inner[ordinal]; } }
        public override object this[string name] { get { return inner[name]; } }

        public override bool Read() { return inner.Read(); }
        public override bool NextResult() { return inner.NextResult(); }
        public override void Close() { inner.Close(); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
        public override object GetValue(int ordinal) { return inner.GetValue(ordinal); }
        public override int GetValues(object[] values) { return inner.GetValues(values); }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override Type GetFieldType(int ordinal) { return inner.GetFieldType(ordinal); }
        public override bool GetBoolean(int ordinal) { return inner.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return inner.GetByte(ordinal); }
        public override char GetChar(int ordinal) { return inner.GetChar(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return inner.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return inner.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return inner.GetDouble(ordinal); }
        public override float GetFloat(int ordinal) { return inner.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return inner.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return inner.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return inner.GetInt64(ordinal); }
        public override string GetString(int ordinal) { return inner.GetString(ordinal); }
        public override IEnumerator GetEnumerator() { return inner.GetEnumerator(); }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        }
    }
}
