/*
 * Abstract base for calling one Firebird stored procedure: the three-argument constructor builds
 * an FbCommand with CommandType.StoredProcedure on the given connection and transaction, callers
 * add parameters through the AddParameter methods, and Execute runs it. Subclasses reach the
 * command through the protected Command property, for example to read output parameter values
 * after Execute.
 */
using System;

using FirebirdSql.Data.FirebirdClient;

using System.Data;

namespace Pelridex.Common.Database
{
    public abstract class StoredProcedureBase : IDisposable
    {
        FbCommand command;

        bool disposed;

        protected StoredProcedureBase()
        { }

        protected StoredProcedureBase(string name, FbConnection connection, FbTransaction transaction)
        {
            command = new FbCommand(name, connection, transaction);

            command.CommandType = CommandType.StoredProcedure;
        }

        protected FbCommand Command
        {
            get
            {
                return command;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    command.Dispose();
                }
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }



        public void AddParameter(string name, FbDbType type, object value, ParameterDirection direction)
        {
            // Direction lets a parameter be Output, InputOutput or ReturnValue; those values are
            // read back through Command.Parameters after Execute.
            FbParameter param = Command.Parameters.Add(name, type);
            param.Direction = direction;
            param.Value = value;
        }

        public void AddParameter(string name, FbDbType type, object value)
        {
            FbParameter param = Command.Parameters.Add(name, type);
            param.Direction = ParameterDirection.Input;
            param.Value = value;
        }

        public void AddStringParameter(string name, object value)
        {
            // Always VarChar and Input; use AddParameter for any other type or direction.
            FbParameter param = Command.Parameters.Add(name, FbDbType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = value;
        }

        public int Execute()
        {
            // Returns the count ExecuteNonQuery reports, not any procedure output; output values
            // stay in the parameters.
            return Command.ExecuteNonQuery();
        }

    }
}
