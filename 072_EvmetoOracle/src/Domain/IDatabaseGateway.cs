/*
 * Gateway over an Oracle database for discovery and execution. It covers name listings, schema and
 * procedure lookups, raw command execution, and entry points to the insert, select, update and
 * delete builders.
 */
using System.Collections.Generic;
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace Evmeto.Oracle.Domain
{
    public interface IDatabaseGateway
    {
        int CommandTimeout { get; set; }

        OracleConnection CreateConnection();
        IDeleteCommandBuilder DeleteFrom(string tableName);
        /// <summary>
        /// The three Execute member names double as the Execute Mode option strings and parameter
        /// set names through nameof, so renaming one changes those strings.
        /// </summary>
        int ExecuteNonQuery(string commandText);
        IEnumerable<IDataRecord> ExecuteQuery(string query);
        object ExecuteScaler(string commandText);
        IEnumerable<string> GetFunctionNames();
        ProcedureInfo GetProcedureInfo(string name);
        IEnumerable<string> GetProcedureNames();
        SchemaTable GetSchemaTable(string name);
        IEnumerable<string> GetTableAndViewNames();
        IEnumerable<string> GetTableAndWriteableViewNames();
        IEnumerable<string> GetTableNames();
        IInsertCommandBuilder InsertInto(string tableName);
        System.Management.Automation.PSObject InvokeProcedure(
            ProcedureInfo procedureInfo, 
            IDictionary<string, object> inputs);
        ISelectCommandBuilder SelectFrom(string tableName);
        IUpdateCommandBuilder Update(string tableName);
    }
}
