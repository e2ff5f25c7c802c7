/*
 * Wraps Firebird access around one long-lived connection plus an optional current transaction.
 * RunSql and RunSqlFile run on that shared connection, opening it on demand through Connect, and
 * RunSql enlists in whatever transaction BeginTrans started. CommitTrans or RollbackTrans end that
 * transaction and then close the shared connection, so each transaction leaves it closed and the
 * next call reopens it. ReadQuery instead opens its own connection for every query and hands
 * ownership of it to the returned ReaderHelper. The static helpers convert between a connection
 * string and FirebirdLogOnInfo.
 */
using System;
using System.Diagnostics;

using System.Data;
using System.Data.Common;

using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;

namespace Pelridex.Common.Database
{
    public class FirebirdDataAccess : IDisposable
    {
        /// <summary>
        /// Null when no transaction is active; set by BeginTrans, cleared by CommitTrans or
        /// RollbackTrans, and passed to every command RunSql creates.
        /// </summary>
        FbTransaction transaction = null;

        //As in ADO.NET, the FbTransaction object is never explicitly bound to the current transaction, and the FbCommand object’s Transaction property must be assigned the current FbTransaction object.

        readonly FbConnection connection = new FbConnection();
        public FbConnection Connection
        {
            get
            {
                return connection;
            }
        }
        public FbTransaction Transaction
        {
            get
            {
                return transaction;
            }
        }

        bool disposed;

        /// <summary>
        /// Instatiate database. 
        /// </summary>
        public FirebirdDataAccess()
        {     
        }

        public string ConnectionString
        {
            get { return connection.ConnectionString; }
            set { connection.ConnectionString = value; }
        }


        public ReaderHelper ReadQuery(string query)
        {
            // A separate connection per query means an open reader does not occupy the shared
            // connection, and the query runs outside the current transaction; the reader below
            // owns and closes it.
            FbConnection connection = new FbConnection(ConnectionString);
            connection.Open();
            FbCommand command = new FbCommand(query, connection);
            DbDataReader reader;
            try
            {
                // CloseConnection makes disposing the reader close this connection;
                // SequentialAccess means callers must read each row's columns in ascending column
                // order.
                reader = command.ExecuteReader(CommandBehavior.CloseConnection | CommandBehavior.SequentialAccess);
            }
            catch
            {
                // No reader owns the connection yet, so a failed query closes it here.
                command.Dispose();
                connection.Dispose();
                throw;
            }

            return new ReaderHelper(reader);
        }
        public void Connect()
        {
            // Opens only from Closed, so calling Connect repeatedly, as RunSql and BeginTrans do,
            // leaves an already open connection as it is.
            if (connection.State == ConnectionState.Closed)
                connection.Open();
        }

        public void Disconnect()
        {
            connection.Close();
        }

        public int RunSql(string statement)
        {
            Connect();

            using (FbCommand command = new FbCommand(statement, connection, transaction))
            {
                return command.ExecuteNonQuery();
            }
        }

        public bool RunSqlFile(string fileName)
        {
            Connect();

            FbScript script = FbScript.LoadFromFile(fileName);
            script.Parse();
            FbBatchExecution batch = new FbBatchExecution(connection);
            batch.AppendSqlStatements(script);

            batch.Execute(true);
            return true;
        }

        public void BeginTrans()
        {
            Connect();

            // Read committed: statements in this transaction see rows that other transactions have
            // committed.
            transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public void CommitTrans()
        {
            transaction.Commit();
            transaction.Dispose();
            transaction = null;

            // Closing here means a RunSql after commit reopens the connection and runs without a
            // transaction.
            Disconnect();
        }

        public void RollbackTrans()
        {
            // A missing transaction is only traced, so rollback can be called from an error path
            // even when BeginTrans never succeeded.
            if (transaction == null)
            {
                Trace.WriteLine("What? null transation. The database may be down.");
                return;
            }

            transaction.Rollback();
            transaction.Dispose();
            transaction = null;

            Disconnect();
        }


        public static FirebirdLogOnInfo ExtractConnectionStringInfo(string connectionString)
        {
            FbConnectionStringBuilder stringBuilder = new FbConnectionStringBuilder(connectionString);
            FirebirdLogOnInfo logOnInfo = new FirebirdLogOnInfo();
            logOnInfo.User = stringBuilder.UserID;
            logOnInfo.Password = stringBuilder.Password;
            logOnInfo.Database = stringBuilder.Database;
            logOnInfo.Host = stringBuilder.DataSource;
            logOnInfo.Port = stringBuilder.Port;
            // Only these six fields are read back; the ClientLibrary and Charset set by
            // ComposeConnectionStringInfo are not carried in FirebirdLogOnInfo.
            logOnInfo.IsEmbedded = (stringBuilder.ServerType == FbServerType.Embedded);

            return logOnInfo;
        }

        public static string ComposeConnectionStringInfo(FirebirdLogOnInfo logOnInfo)
        {
            FbConnectionStringBuilder stringBuilder = new FbConnectionStringBuilder();
            stringBuilder.UserID = logOnInfo.User;
            stringBuilder.Password = logOnInfo.Password;
            stringBuilder.Database = logOnInfo.Database;
            stringBuilder.DataSource = logOnInfo.Host;
            stringBuilder.Port = logOnInfo.Port;
            // IsEmbedded chooses the embedded server type; false maps to Default, matching the
            // check in ExtractConnectionStringInfo.
            stringBuilder.ServerType = logOnInfo.IsEmbedded ? FbServerType.Embedded : FbServerType.Default;
            stringBuilder.ClientLibrary = "fbclient.dll";
            stringBuilder.Charset = "UTF8";

            return stringBuilder.ConnectionString;
        }

        public static string ExtractDatabaseFile(string connectionString)
        {
            FbConnectionStringBuilder stringBuilder = new FbConnectionStringBuilder(connectionString);

            return stringBuilder.Database;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Only the shared connection is disposed here; connections opened by ReadQuery
                    // belong to their ReaderHelper.
                    connection.Dispose();
                    if (transaction != null)
                        transaction.Dispose();
                }
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
