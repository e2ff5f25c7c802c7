using FirebirdSql.Data.FirebirdClient;

using System.Data;

namespace Pelridex.Common.Database
{
    /// <summary>
    /// A stored procedure that returns nothing.
    /// </summary>
    public class StoredProcedure : StoredProcedureBase
    {
        public StoredProcedure(string name, FbConnection connection, FbTransaction transaction)
            : base(name, connection, transaction)
        {
        }
    }

    /// <summary>
    /// A stored procedure whose output parameter, added last by AddReturnedParameter, is read
    /// after Execute through ReturnedValue.
    /// </summary>
    public class StoredProcedureWithReturnedValue : StoredProcedureBase
    {
        string returnedParameterName;

        public StoredProcedureWithReturnedValue(string name, FbConnection connection, FbTransaction transaction)
            : base(name, connection, transaction)
        {
        }

        public void AddReturnedParameter(string name, FbDbType type)
        {
            AddParameter(name, type, null, ParameterDirection.Output);
            returnedParameterName = name;
        }

        public object ReturnedValue
        {
            get
            {
                return Command.Parameters[returnedParameterName].Value;
            }
        }
    }
}
