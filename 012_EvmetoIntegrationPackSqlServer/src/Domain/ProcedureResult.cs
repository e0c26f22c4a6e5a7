using System.Collections.Generic;
using Microsoft.Data.SqlClient;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// What a stored procedure call gave back: its return value, its output parameters and its
    /// rows as CSV lines.
    /// </summary>
    public class ProcedureResult
    {
        public ProcedureResult(string returnValue, IList<SqlParameter> parameters, IList<string> dataRecords)
        {
            ReturnValue = returnValue;
            Parameters = parameters;
            DataRecords = dataRecords;
        }

        public string ReturnValue { get; }

        public IList<SqlParameter> Parameters { get; }

        public IList<string> DataRecords { get; }
    }
}
