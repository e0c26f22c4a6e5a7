/*
 * Runs the module's Oracle work: it lists tables, views, procedures and functions from the data
 * dictionary, reads procedure parameter metadata, executes SQL text and stored procedures, and
 * hands out delete, update, select and insert builders. Each method that reaches the database
 * opens its own connection through the injected factory and closes it when the call or enumeration
 * ends, so no connection is held between calls. Table schemas are read once per table-name string
 * and kept in a per-instance cache that the four builder factories share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management.Automation;
using Evmeto.Oracle.Mixins;
using Evmeto.Oracle.Properties;
using Oracle.ManagedDataAccess.Client;

namespace Evmeto.Oracle.Domain
{
    public class DatabaseGateway : IDatabaseGateway
    {
        private readonly IConnectionFactory _factory;
        /// <summary>
        /// Keyed by the table name exactly as passed, with the default ordinal, case-sensitive
        /// comparer, so "EMP" and "emp" are read and cached separately; entries are never removed.
        /// </summary>
        private readonly IDictionary<string, SchemaTable> _schemaTables = new Dictionary<string, SchemaTable>();

        private int _commandTimeout;
        
        public DatabaseGateway(IConnectionFactory factory)
        {
            _factory = factory;

            // Copied once; changing the factory's flag later does not reach this gateway, but this
            // property's setter can.
            ShowAllAccessibleObjects = factory.ShowAllAccessibleObjects;
        }

        public bool ShowAllAccessibleObjects { get; set; }
        
        public int CommandTimeout
        {
            get
            {
                // A stored 0 reads back as 30 seconds, so 0 cannot express no timeout; for
                // example, setting 0 reads 30, setting 90 reads 90, and setting -1 reads -1.
                if (_commandTimeout == default(int))
                {
                    return 30;
                }

                return _commandTimeout;
            }
            set
            {
                _commandTimeout = value;
            }
        }

        /// <summary>
        /// Each builder factory resolves the schema first, which throws if it cannot be read, and
        /// copies the current timeout into the builder, so later changes to CommandTimeout do not
        /// reach builders already created.
        /// </summary>
        public IDeleteCommandBuilder DeleteFrom(string tableName)
        {
            var schemaTable = GetSchemaTable(tableName);

            return new DeleteCommandBuilder(this, schemaTable)
            {
                CommandTimeout = CommandTimeout
            };
        }

        public IUpdateCommandBuilder Update(string tableName)
        {
            var schemaTable = GetSchemaTable(tableName);

            return new UpdateCommandBuilder(this, schemaTable)
            {
                CommandTimeout = CommandTimeout
            };
        }

        public ISelectCommandBuilder SelectFrom(string tableName)
        {
            var schemaTable = GetSchemaTable(tableName);

            return new SelectCommandBuilder(this, schemaTable)
            {
                CommandTimeout = CommandTimeout
            };
        }

        public IInsertCommandBuilder InsertInto(string tableName)
        {
            var schemaTable = GetSchemaTable(tableName);

            return new InsertCommand(this, schemaTable)
            {
                CommandTimeout = CommandTimeout
            };
        }

        /// <summary>
        /// Iterator method: no connection opens until enumeration starts, the connection stays open
        /// while the sequence is partly read, and it closes when enumeration completes or the
        /// enumerator is disposed. Each enumeration reruns the query.
        /// </summary>
        public IEnumerable<string> GetTableNames()
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                // With the flag set, tables of every owner visible to the user are listed and
                // owner-qualified through Strings.GetQualifiedName; otherwise only the user's own
                // tables are listed, unqualified.
                if (ShowAllAccessibleObjects)
                {
                    command.CommandText = "SELECT OWNER, TABLE_NAME FROM ALL_TABLES ORDER BY TABLE_NAME";
                
                    using (var reader = command.ExecuteReader())
                    {
                        while(reader.Read())
                        {
                            yield return Strings.GetQualifiedName(reader.GetString(0), reader.GetString(1));
                        }
                    }
                }
                else
                {
                    command.CommandText = "SELECT TABLE_NAME FROM USER_TABLES ORDER BY TABLE_NAME";

                    using (var reader = command.ExecuteReader())
                    {
                        while(reader.Read())
                        {
                            yield return reader.GetString(0);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Concat drains the table query before starting the view query, so the two connections are
        /// used one after the other; OrderBy buffers both lists and sorts them with the default
        /// culture-sensitive string comparer.
        /// </summary>
        public IEnumerable<string> GetTableAndViewNames()
        {
            return GetTableNames()
                .Concat(ListViewNames())
                .OrderBy(x => x);
        }

        /// <summary>
        /// Same as above, but only views whose READ_ONLY flag is 'N' are added.
        /// </summary>
        public IEnumerable<string> GetTableAndWriteableViewNames()
        {
            return GetTableNames()
                .Concat(ListWriteableViewNames())
                .OrderBy(x => x);
        }
        
        /// <summary>
        /// Lists the current user's standalone procedures only; ShowAllAccessibleObjects is not
        /// consulted.
        /// </summary>
        public IEnumerable<string> GetProcedureNames()
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT OBJECT_NAME FROM USER_PROCEDURES WHERE OBJECT_TYPE = 'PROCEDURE'";

                using (var reader = command.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        yield return reader.GetString(0);
                    }
                }
            }
        }

        /// <summary>
        /// Same query shape as GetProcedureNames, with OBJECT_TYPE 'FUNCTION'.
        /// </summary>
        public IEnumerable<string> GetFunctionNames()
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT OBJECT_NAME FROM USER_PROCEDURES WHERE OBJECT_TYPE = 'FUNCTION'";

                using (var reader = command.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        yield return reader.GetString(0);
                    }
                }
            }
        }
        
        /// <summary>
        /// Turns one row of the procedures query into a ParameterInfo. Column 0 is the name, column
        /// 1 is type text parsed into both a CLR type and an OracleDbType (either parse failing
        /// throws), and column 2 is direction text read only for named parameters.
        /// </summary>
        private ParameterInfo ReadParameterInfo(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }

            // DBNull in the name column is the only marker of a function's return value; that row
            // is named ReturnValue and its direction column is ignored.
            var isReturn = record.IsDBNull(0);

            var name = isReturn ? "ReturnValue" : record.GetString(0);
            var info = new ParameterInfo(name);

            Type type;
            if (!ParameterInfoParser.TryParseDataType(record.GetString(1), out type))
            {
                throw ExceptionFactory.InvalidParameterDataTypeException(name);
            }

            info.DataType = type;

            OracleDbType providerType;
            if (!ParameterInfoParser.TryParseProviderType(record.GetString(1), out providerType))
            {
                throw ExceptionFactory.InvalidParameterDataTypeException(name);
            }

            info.ProviderType = providerType;

            if (isReturn)
            {
                info.Direction = ParameterDirection.ReturnValue;
            }
            else
            {
                ParameterDirection direction;
                if (!ParameterInfoParser.TryParseParameterDirection(record.GetString(2), out direction))
                {
                    throw ExceptionFactory.InvalidParameterDirectionException(info.ParameterName);
                }

                info.Direction = direction;
            }
            
            return info;
        }

        /// <summary>
        /// The procedure name is bound as a parameter, not concatenated. Rows become parameters in
        /// reader order, and no matching rows yields a ProcedureInfo with an empty parameter list
        /// rather than an error. One row with an unparsable type or direction aborts the whole
        /// call.
        /// </summary>
        public ProcedureInfo GetProcedureInfo(string procedureName)
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Resources.ProceduresQuery;
                
                command.AddInputParameter("PROCEDURE_NAME", procedureName);

                using (var reader = command.ExecuteReader())
                {
                    var procInfo = new ProcedureInfo(procedureName);

                    while (reader.Read())
                    {
                        var paramInfo = ReadParameterInfo(reader);
                        procInfo.Parameters.Add(paramInfo);
                    }

                    return procInfo;
                }
            }            
        }

        /// <summary>
        /// Yields the same live reader for every row, so callers must read each record's values
        /// before advancing. Once enumeration ends, the reader and connection are closed and held
        /// records can no longer be read.
        /// </summary>
        public IEnumerable<IDataRecord> ExecuteQuery(string commandText)
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = commandText;
                // The gateway timeout applies here and in the two methods below; the listing and
                // metadata queries leave it unset.
                command.CommandTimeout = CommandTimeout;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return reader;
                    }
                }
            }            
        }

        /// <summary>
        /// Returns the first column of the first row as the provider gives it, or null when the
        /// query returns no rows.
        /// </summary>
        public object ExecuteScaler(string commandText)
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = commandText;
                command.CommandTimeout = CommandTimeout;

                return command.ExecuteScalar();
            }            
        }

        public int ExecuteNonQuery(string commandText)
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = commandText;
                command.CommandTimeout = CommandTimeout;

                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Binds each declared parameter in ProcedureInfo order; a name missing from inputs leaves
        /// value null, and AddParameter receives that null.
        /// </summary>
        public PSObject InvokeProcedure(ProcedureInfo procedureInfo, IDictionary<string, object> inputs)
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = procedureInfo.ProcedureName;

                foreach (var param in procedureInfo.Parameters)
                {
                    object value;
                    inputs.TryGetValue(param.ParameterName, out value);

                    command.AddParameter(param, value);
                }

                command.ExecuteNonQuery();

                var result = new PSObject();

                // Reads back each command parameter whose direction is not Input (Output,
                // InputOutput or ReturnValue) as a note property named after it. A procedure with
                // only inputs gives an object with no properties.
                foreach (OracleParameter param in command.Parameters)
                {
                    if (param.Direction != ParameterDirection.Input)
                    {
                        var value = param.GetValue();
                        result.Properties.Add(new PSNoteProperty(param.ParameterName, value));
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets schema information for a table.
        /// </summary>
        /// <param name="tableName">The name of the table.</param>
        /// <returns>A <see cref="SchemaTable"/> with table information.</returns>
        public SchemaTable GetSchemaTable(string tableName)
        {
            // A cache hit returns the shared instance, so every caller sees the same SchemaTable
            // and its Columns dictionary.
            SchemaTable table;
            if (_schemaTables.TryGetValue(tableName, out table))
            {
                return table;
            }

            using (var connection = CreateConnection())
            {
                table = new SchemaTable(tableName);

                using (var nameCommand = connection.CreateCommand())
                {
                    nameCommand.CommandType = CommandType.Text;
                    // DBMS_ASSERT.SQL_OBJECT_NAME raises an Oracle error when the name is not an
                    // existing object. Only that possible exception matters, since the scalar
                    // result is discarded, and it stops the method before the name is placed into
                    // the SELECT text below.
                    nameCommand.CommandText = "SELECT DBMS_ASSERT.SQL_OBJECT_NAME(:TABLE_NAME) FROM DUAL";
                    nameCommand.AddInputParameter("TABLE_NAME", tableName);
                    nameCommand.ExecuteScalar();
                }

                var command = connection.CreateCommand();
                
                command.CommandText = string.Format("SELECT * FROM {0}", tableName);

                // SchemaOnly makes the reader return column metadata without fetching rows.
                using (var reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
                {
                    var schemaTable = reader.GetSchemaTable();

                    if (schemaTable == null)
                    {
                        throw ExceptionFactory.SchemaTableNullException(tableName);
                    }

                    foreach (DataRow row in schemaTable.Rows)
                    {
                        var name = row.GetValue<string>("ColumnName");
                        var providerType = row.GetValue<OracleDbType>("ProviderType");
                        var isHidden = row.GetValue<bool>("IsHidden");

                        // Hidden columns and columns whose provider type fails IsSupported are
                        // left out entirely, so builders and filters never see them; a repeated
                        // column name keeps the last row.
                        if (providerType.IsSupported() && !isHidden)
                        {
                            // IsSearchable comes from the provider type rather than the schema
                            // row, and IsHidden stays false because hidden columns were skipped
                            // above.
                            table.Columns[name] = new ColumnInfo
                            {
                                ColumnName = name,
                                ProviderType = providerType,
                                DataType = row.GetValue<Type>("DataType"),
                                Ordinal = row.GetValue<int>("ColumnOrdinal"),
                                IsNullAllowed = row.GetValue<bool>("AllowDBNull"),
                                IsReadOnly = row.GetValue<bool>("IsReadOnly"),
                                IsExpression = row.GetValue<bool>("IsExpression"),
                                IsIdentity = row.GetValue<bool>("IsIdentity"),
                                IsSearchable = providerType.IsSearchable()
                            };
                        }
                    }
                }
                
                // Cached only after every column was read; a failure above throws before this line
                // and leaves no entry, so the next call retries.
                _schemaTables[tableName] = table;
                return table;
            }
        }

        public OracleConnection CreateConnection()
        {
            return _factory.CreateConnection();
        }
        
        /// <summary>
        /// Like GetTableNames but over views and without ORDER BY; the combined listings above sort
        /// afterwards.
        /// </summary>
        public IEnumerable<string> ListViewNames()
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                if (ShowAllAccessibleObjects)
                {
                    command.CommandText = "SELECT OWNER, VIEW_NAME FROM ALL_VIEWS";

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            yield return Strings.GetQualifiedName(reader.GetString(0), reader.GetString(1));
                        }
                    }
                }
                else
                {
                    command.CommandText = "SELECT VIEW_NAME FROM USER_VIEWS";

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            yield return reader.GetString(0);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Lists only views with READ_ONLY = 'N'; otherwise mirrors ListViewNames.
        /// </summary>
        public IEnumerable<string> ListWriteableViewNames()
        {
            using (var connection = CreateConnection())
            using (var command = connection.CreateCommand())
            {
                if (ShowAllAccessibleObjects)
                {
                    command.CommandText = "SELECT OWNER, VIEW_NAME FROM ALL_VIEWS WHERE READ_ONLY = 'N'";
                
                    using (var reader = command.ExecuteReader())
                    {
                        while(reader.Read())
                        {
                            yield return Strings.GetQualifiedName(reader.GetString(0), reader.GetString(1));
                        }
                    }
                }
                else
                {
                    command.CommandText = "SELECT VIEW_NAME FROM USER_VIEWS  WHERE READ_ONLY = 'N'";

                    using (var reader = command.ExecuteReader())
                    {
                        while(reader.Read())
                        {
                            yield return reader.GetString(0);
                        }
                    }
                }
            }
        }
    }
}
