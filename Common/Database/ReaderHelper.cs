/*
 * Wraps a DbDataReader so callers read columns by name or index, and owns it until disposed. Each
 * named getter resolves the column's ordinal through GetOrdinal on every call and then calls the
 * matching typed getter on the reader. Read advances to the next row and must be called before any
 * getter.
 */
using System;
using System.Text;

using System.Data;
using System.Data.Common;

namespace Pelridex.Common.Database
{
    public class ReaderHelper : IDisposable
    {
        /// <summary>
        /// Owned by this helper; readers from FirebirdDataAccess.ReadQuery were opened with
        /// CloseConnection, so disposing this helper closes their connection too.
        /// </summary>
        DbDataReader reader;

        bool disposed;

        public ReaderHelper(DbDataReader reader)
        {
            this.reader = reader;
        }

        /// <summary>
        /// Advances the IDataReader to the next record.
        /// </summary>
        /// <returns>true if there are more rows; otherwise false.</returns>
        public bool Read()
        {
            return reader.Read();
        }

        public string GetString(string fieldName)
        {
            // For readers from ReadQuery, opened with SequentialAccess, named and indexed reads
            // within one row must go in ascending column order.
            return reader.GetString(reader.GetOrdinal(fieldName));
        }

        /// <summary>
        /// Index overloads skip the name lookup; indexes are zero-based in the query's select
        /// order.
        /// </summary>
        public string GetString(int idx)
        {
            return reader.GetString(idx);
        }

        public bool GetBoolean(string fieldName)
        {
            return reader.GetBoolean(reader.GetOrdinal(fieldName));
        }

        public byte GetByte(string fieldName)
        {
            return reader.GetByte(reader.GetOrdinal(fieldName));
        }

        public char GetChar(string fieldName)
        {
            return reader.GetChar(reader.GetOrdinal(fieldName));
        }

        public DateTime GetDateTime(string fieldName)
        {
            return reader.GetDateTime(reader.GetOrdinal(fieldName));
        }

        public decimal GetDecimal(string fieldName)
        {
            return reader.GetDecimal(reader.GetOrdinal(fieldName));
        }

        public double GetDouble(string fieldName)
        {
            return reader.GetDouble(reader.GetOrdinal(fieldName));
        }

        public float GetFloat(string fieldName)
        {
            return reader.GetFloat(reader.GetOrdinal(fieldName));
        }

        public Guid GetGuid(string fieldName)
        {
            return reader.GetGuid(reader.GetOrdinal(fieldName));
        }

        public short GetInt16(string fieldName)
        {
            return reader.GetInt16(reader.GetOrdinal(fieldName));
        }

        public int GetInt32(string fieldName)
        {
            return reader.GetInt32(reader.GetOrdinal(fieldName));
        }

        public Int64 GetInt64(string fieldName)
        {
            return reader.GetInt64(reader.GetOrdinal(fieldName));
        }

        public Int64 GetInt64(int idx)
        {
            return reader.GetInt64(idx);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // The disposed flag makes a second Dispose call do nothing.
                    reader.Dispose();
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
