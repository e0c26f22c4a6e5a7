/*
 * Database access contract. The lookup methods list tables, views, procedures, functions and
 * databases, or describe a single table or procedure. The command methods take a delegate that
 * fills an ICommandBuilder instead of a finished command. CommandTimeout can be set on the gateway
 * itself.
 */
using Evmeto.IntegrationPack.SqlServer.Data;
using Microsoft.Data.SqlClient;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections.Generic;
using System.Data;


namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    internal interface IDatabaseGateway
    {
        // information functions
        IEnumerable<string> GetTableNames();

        IEnumerable<string> GetViewAndTableNames();

        IEnumerable<string> GetProcedureNames();

        IEnumerable<string> GetProcedureAndFunctionNames();

        SchemaTable GetSchemaTable(string tableName);

        ProcedureInfo GetProcedure(string name);

        ProcedureResult RunProcedure(string name, IInputCollection inputs);

        IEnumerable<string> RunQuery(string query);

        IEnumerable<string> GetDatabaseNames();

        SqlConnection CreateConnection();

        // command execution
        int CommandTimeout { get; set; }
        int ExecuteNonQuery(Action<ICommandBuilder> configureDelegate);

        object ExecuteScaler(Action<ICommandBuilder> configureDelegate);

        IEnumerable<IDataRecord> ExecuteQuery(Action<ICommandBuilder> configureDelegate);

        /// <summary>
        /// Takes three delegates: one picks an identity value from a DataRow, one configures the
        /// select, and one configures an update that also receives a list of objects.
        /// </summary>
        IEnumerable<IDataRecord> ExecuteMonitor(
            Func<DataRow, object> selectIdentityDelegate, Action<ICommandBuilder> configureSelectDelegate, Action<ICommandBuilder, IList<object>> configureUpdateDelegate);


    }

}
