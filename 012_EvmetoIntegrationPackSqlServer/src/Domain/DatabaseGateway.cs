/*
 * Wraps SQL Server access behind IDatabaseGateway, opening a fresh connection for each operation
 * and disposing it when that operation ends. Catalog methods list database, table, view, procedure
 * and function names. GetProcedure derives a procedure's parameters, and RunProcedure binds them
 * from activity inputs. Schema methods read column metadata and then enrich it from the catalog.
 * The Execute methods let callers fill in a command through a CommandBuilder delegate, and
 * ExecuteMonitor selects rows and marks them in batches inside one transaction. CommandTimeout
 * applies to RunQuery, RunProcedure and the Execute methods, but not to the catalog listings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Evmeto.IntegrationPack.SqlServer.Data;
using Evmeto.IntegrationPack.SqlServer.Extensions;
using Evmeto.IntegrationPack.SqlServer.Properties;
using Microsoft.Data.SqlClient;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
	internal class DatabaseGateway : IDatabaseGateway
    {
        /// <summary>
        /// Largest number of row identities handed to a single update command in DoExecuteMonitor.
        /// </summary>
        private const int MonitorBatchSize = 10;

        private readonly string _connectionString;
        private readonly IActivityLogger _logger;

        public DatabaseGateway(string connectionString, IActivityLogger logger)
        {
            _connectionString = connectionString;
            _logger = logger;
        }

        /// <summary>
        /// Assigned to each command after any caller delegate has run, so it overrides a timeout
        /// set inside the delegate.
        /// </summary>
        public int CommandTimeout { get; set; }

        public IEnumerable<string> GetDatabaseNames()
        {
            // This is an iterator, so the connection opens only when enumeration starts. It stays
            // open until enumeration finishes or the enumerator is disposed.
            using (var connection = CreateConnectionForMasterDatabase())
            using (var command = connection.CreateCommand(Resources.GetDatabaseNamesSql))
                using(var reader = command.ExecuteReader())
                    while(reader.Read())
                        yield return reader.GetString(0);
        }

        public IEnumerable<string> GetTableNames()
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand(Resources.GetTableNamesSql))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                    yield return reader.GetString(0).GetQualifiedName(reader.GetString(1));
        }

        public IEnumerable<string> GetViewNames()
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand(Resources.GetViewNamesSql))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                    yield return reader.GetString(0).GetQualifiedName(reader.GetString(1));
        }

        public IEnumerable<string> GetViewAndTableNames()
        {
            // ToList forces both queries to run one after the other, each on its own connection,
            // before sorting. Sorting uses the default string comparer.
            var result = GetTableNames().Concat(GetViewNames()).ToList();
            result.Sort();
            return result;
        }

        public IEnumerable<string> GetProcedureAndFunctionNames()
        {
            // The result is lazy and unsorted, with procedures listed ahead of functions.
            return GetProcedureNames().Concat(GetFunctionNames());
        }

        public IEnumerable<string> GetProcedureNames()
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand(Resources.GetProcedureNamesSql))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                    yield return reader.GetString(0).GetQualifiedName(reader.GetString(1));
        }

        public IEnumerable<string> GetFunctionNames()
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand(Resources.GetFunctionNamesSql))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                    yield return reader.GetString(0).GetQualifiedName(reader.GetString(1));
        }

        public ProcedureInfo GetProcedure(string name)
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = name;
                command.CommandType = CommandType.StoredProcedure;
                // DeriveParameters makes a server round trip on the open connection to fill
                // command.Parameters, including the return-value parameter. RunProcedure relies on
                // this.
                SqlCommandBuilder.DeriveParameters(command);

                var result = new ProcedureInfo(name);
                foreach (SqlParameter parameter in command.Parameters)
                {
                    var parameterInfo = new ParameterInfo()
                    {
                        Name = parameter.ParameterName,
                        ProviderType = parameter.SqlDbType,
                        DataType = parameter.SqlDbType.ToDataType(),
                        Direction = parameter.Direction,
                        DefaultValue = parameter.SqlValue,
                        Size = parameter.Size
                    };

                    result.Parameters.Add(parameterInfo);
                }

                return result;
            }
        }

        /// <summary>
        /// Each row is returned as one CSV line. The reader and connection stay open while the
        /// caller enumerates.
        /// </summary>
        public IEnumerable<string> RunQuery(string query)
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = query;
                command.CommandTimeout = CommandTimeout;

                using (var reader = command.ExecuteReader())
                    foreach (IDataRecord row in reader)
                        yield return row.ToCsv();
            }
        }

        /// <summary>
        /// Updates the schema table with the master schema details,
        /// but does not throw if the user does not have permission
        /// to read the master catalogs.
        /// </summary>
        public SchemaTable SafeUpdateRawSchemaTable(SchemaTable schemaTable)
        {
            try
            {
                // Any exception is caught, not only a permission error. Columns updated before the
                // failure keep their new values.
                return UpdateRawSchemaTable(schemaTable);
            }
            catch
            {
                return schemaTable;
            }
        }

        public SchemaTable UpdateRawSchemaTable(SchemaTable schemaTable)
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand(Resources.GetColumnInfoSql))
            {
                var schemaParameter = command.CreateParameter("@SchemaName");
                schemaParameter.Value = schemaTable.SchemaName;
                command.Parameters.Add(schemaParameter);

                var tableParameter = command.CreateParameter("@TableName");
                tableParameter.Value = schemaTable.TableName;
                command.Parameters.Add(tableParameter);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The result columns are read by position: 2 is the column name, 3 is a
                        // nonzero flag for a default, and 4 is a nullable encryption type.
                        string columnName = reader.GetString(2);
                        // Catalog rows for columns the schema table does not hold are ignored.
                        if (schemaTable.TryGetColumn(columnName, out ColumnInfo column))
                        {
                            column.HasColumnDefault = reader.GetInt32(3) != 0;
                            if (!reader.IsDBNull(4))
                            {
                                column.EncryptionType = (EncryptionType?)reader.GetInt32(4);
                                // An encrypted column stays searchable only under deterministic
                                // encryption. For example, a column that was searchable but uses
                                // any other encryption type becomes unsearchable.
                                column.IsSearchable = column.IsSearchable && column.EncryptionType == EncryptionType.Deterministic;
                            }
                        }
                    }
                }
            }

            return schemaTable;
        }

        public ProcedureResult RunProcedure(string name, IInputCollection inputs)
        {
            // This opens a separate connection just to derive parameter definitions, before the
            // connection that runs the procedure.
            var proc = GetProcedure(name);

            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                // Configure and add parameters
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = proc.Name;
                command.CommandTimeout = CommandTimeout;

                SqlParameter returnValueParameter = null;
                var outParameters = new List<SqlParameter>();

                foreach (var parameterDef in proc.Parameters)
                {
                    var parameter = command.AddParameter(parameterDef);

                    switch (parameter.Direction)
                    {
                        case ParameterDirection.Input:
                            {
                                if (inputs.TryGetParameterValue(parameterDef, out var value))
                                    parameter.Value = value;
                                else
                                    throw ExceptionFactory.MissingRequiredPropertyException(parameterDef.Name.RemoveLeadingAmpersand());

                                break;
                            }
                        case ParameterDirection.InputOutput:
                            // An input/output parameter with no supplied input is sent as
                            // DBNull.Value instead of failing.
                            parameter.Value = inputs.TryGetParameterValue(parameterDef, out var value2) ? value2 : DBNull.Value;
                            outParameters.Add(parameter);
                            break;

                        case ParameterDirection.Output:
                            outParameters.Add(parameter);
                            break;

                        case ParameterDirection.ReturnValue:
                            returnValueParameter = parameter;
                            break;
                    }
                }

                // Run the command, and capture any output data
                var output = new List<string>();
                // Output and return values are only filled in once the reader is closed. The using
                // block ends before the parameters are read for the result.
                using (var reader = command.ExecuteReader())
                    output.AddRange(reader.Cast<IDataRecord>().Select(record => record.ToCsv()));

                // A missing or null return value becomes an empty string.
                return new ProcedureResult(returnValueParameter?.Value?.ToString() ?? string.Empty, outParameters, output);
            }
        }

        public SchemaTable GetSchemaTable(string tableName)
        {
            using (var connection = CreateConnection())
            {
                // The schema is read on this connection. SafeUpdateRawSchemaTable then opens a
                // second connection while this one is still open.
                var schemaTable = GetSchemaTable(connection, tableName);
                return SafeUpdateRawSchemaTable(schemaTable);
            }
        }

        public SchemaTable GetSchemaTable(SqlConnection connection, string tableName)
        {
            // The name is passed through GetSafeTableName before being placed into the SQL text.
            // The SchemaTable keeps the name as it was given.
            var safeTableName = tableName.GetSafeTableName();
            var sql = Resources.GetTableSchemaSql.FormatWith(safeTableName);
            using (var command = connection.CreateCommand(sql))
            using (var reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
            {
                var schemaTable = new SchemaTable(tableName);
                schemaTable.Load(reader.GetSchemaTable());
                return schemaTable;
            }
        }

        public int ExecuteNonQuery(Action<ICommandBuilder> configureDelegate)
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                var builder = new CommandBuilder(command);
                configureDelegate(builder);
                // The command text is logged after the delegate has built it and before it runs.
                _logger.LogInfo(command.CommandText);
                
                command.CommandTimeout = CommandTimeout;
                
                return command.ExecuteNonQuery();
            }
        }

        public object ExecuteScaler(Action<ICommandBuilder> configureDelegate)
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                var builder = new CommandBuilder(command);
                configureDelegate(builder);
                _logger.LogInfo(command.CommandText);

                command.CommandTimeout = CommandTimeout;

                return command.ExecuteScalar();
            }
        }

        public IEnumerable<IDataRecord> ExecuteQuery(Action<ICommandBuilder> configureDelegate)
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                var builder = new CommandBuilder(command);
                configureDelegate(builder);
                _logger.LogInfo(command.CommandText);

                command.CommandTimeout = CommandTimeout;

                // This is lazy: the command runs only when the caller starts enumerating, and the
                // connection stays open until enumeration ends.
                using (var reader = command.ExecuteReader())
                    foreach (IDataRecord row in reader)
                        yield return row;
            }
        }

        public IEnumerable<IDataRecord> ExecuteMonitor(Func<DataRow, object> selectIdentityDelegate, Action<ICommandBuilder> configureSelectDelegate, Action<ICommandBuilder, IList<object>> configureUpdateDelegate)
        {
            // The whole select, update and commit finish on the first MoveNext. Rows are then read
            // from the in-memory table, not from the database.
            var table = DoExecuteMonitor(selectIdentityDelegate, configureSelectDelegate, configureUpdateDelegate);

            using (var reader = table.CreateDataReader())
                foreach (IDataRecord row in reader)
                    yield return row;
        }

        /// <summary>
        /// Errors are logged and never rethrown. The loaded rows are returned even when an update
        /// failed and the transaction was rolled back.
        /// </summary>
        private DataTable DoExecuteMonitor(Func<DataRow, object> selectIdentityDelegate, Action<ICommandBuilder> configureSelectDelegate, Action<ICommandBuilder, IList<object>> configureUpdateDelegate)
        {
            var result = new DataTable();

            using (var connection = CreateConnection())
            {
                var transaction = connection.BeginTransaction();
                try
                {
                    using (var command = connection.CreateCommand())
                    {
                        var builder = new CommandBuilder(command);
                        configureSelectDelegate(builder);
                        _logger.LogInfo("Monitor Rows: {0}", command.CommandText);

                        // Each command must be enlisted in the transaction explicitly, because the
                        // connection has an open transaction.
                        command.Transaction = transaction;
                        command.CommandTimeout = CommandTimeout;

                        using (var reader = command.ExecuteReader())
                            result.Load(reader);
                    }

                    if (result.Rows.Count > 0)
                    {
                        // One identity is taken per selected row, in row order, and these are
                        // split into batches below.
                        var ids = result.Rows.Cast<DataRow>().Select(selectIdentityDelegate).ToList();

                        var offset = 0;
                        var newRows = result.Rows.Count;
                        var rowsToProcess = Math.Min(MonitorBatchSize, newRows);
                        // For example, 23 rows give batches at offsets 0, 10 and 20, with sizes
                        // 10, 10 and 3. After the last batch the offset reaches 23 and the loop
                        // ends.
                        while (offset < newRows)
                        {
                            var batchIds = ids.GetRange(offset, rowsToProcess);
                            using (var command = connection.CreateCommand())
                            {
                                var builder = new CommandBuilder(command);
                                // Each batch's identities go to the update delegate. All batches
                                // share the same transaction, so they commit or roll back
                                // together.
                                configureUpdateDelegate(builder, batchIds);
                                _logger.LogInfo("Monitor Rows: {0}", command.CommandText);

                                command.Transaction = transaction;
                                command.CommandTimeout = CommandTimeout;

                                command.ExecuteNonQuery();
                            }

                            offset += rowsToProcess;
                            rowsToProcess = Math.Min(MonitorBatchSize, newRows - offset); // As a safety catch
                        }
                    }

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // Despite the wording, this branch also catches failures from the select or
                    // from any batch update, not just from the commit.
                    _logger.LogWarning("Monitor Rows: unable to commit transaction. " + ex.Message);
                    try
                    {
                        _logger.LogWarning("Monitor Rows: attempting to rollback transaction.");
                        transaction.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        _logger.LogWarning("Monitor Rows: failed to rollback tranaction. " + ex2.Message);
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Returns an already-opened connection, which the caller owns and must dispose.
        /// </summary>
        public SqlConnection CreateConnection()
        {
            var connection = new SqlConnection(_connectionString);
            connection.Open();
            return connection;
        }

        public SqlConnection CreateConnectionForMasterDatabase()
        {
            // Keeps the configured server and credentials but points the initial catalog at
            // master. GetDatabaseNames uses this connection.
            var builder = new SqlConnectionStringBuilder(_connectionString) { InitialCatalog = "master" };
            var connection = new SqlConnection(builder.ConnectionString);
            connection.Open();
            return connection;
        }
    }
}
