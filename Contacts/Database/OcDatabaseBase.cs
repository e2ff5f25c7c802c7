/*
 * Base for Firebird-backed contacts database classes that wraps one FirebirdDataAccess, giving
 * subclasses its connection, transaction and an owner id. Init should run first, and Dispose
 * releases the wrapped data access.
 */
using FirebirdSql.Data.FirebirdClient;
using System;

namespace Pelridex.Contacts.Database
{
    public class OcDatabaseBase : IDisposable
    {
        protected FbConnection Connection
        {
            get
            {
                return dbAccess.Connection;
            }
        }

        protected FbTransaction Transaction
        {
            get
            {
                return dbAccess.Transaction;
            }
        }

        /// <summary>
        /// Connection and Transaction read through this instance, so they reflect whatever it
        /// currently holds.
        /// </summary>
        protected Pelridex.Common.Database.FirebirdDataAccess dbAccess = new Pelridex.Common.Database.FirebirdDataAccess();

        public virtual void Init(string connectionStringOfApp, long ownerId)
        {
            dbAccess.ConnectionString = connectionStringOfApp;
            // OwnerId returns this value, which stays zero until Init runs.
            currentOwnerId = ownerId;
        }

        private bool disposed = false;

        public void CloseConnection()
        {
            dbAccess.Disconnect();
        }

        /// <summary>
        /// Doubles embedded single quotes and wraps the text, so O'Brien becomes 'O''Brien'; null
        /// yields an empty quoted literal.
        /// </summary>
        static protected string SingleQuoted(string text)
        {
            if (text == null)
                return "''";

            string safeText = text.Replace("'", "''");
            return "'" + safeText + "'";
        }

        // Not thread-safe.
        private void Dispose(bool disposing)
        {
            // The flag makes every Dispose call after the first do nothing.
            if (!this.disposed)
            {
                if (disposing)
                {
                    dbAccess.Dispose();
                }
                disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected long OwnerId
        {
            get { return currentOwnerId; }
        }

        private long currentOwnerId;

    }
}
