/*
 * Runs SQL Server work for a PowerShell module through one connection string: listing databases,
 * tables, views and procedures, reading table and procedure metadata, and running select, count,
 * insert, update and delete commands. Each table operation first builds a SchemaTable with
 * GetSchemaTable, hands a command builder for that schema to the caller's delegate, then executes
 * the builder's CommandText and CommandParameters through DatabaseCommand. Metadata reads and
 * listings open their own SqlConnection from CreateConnection and dispose it within the method, so
 * nothing but the settings is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;
using Microsoft.Data.SqlClient;

namespace Evmeto.SqlServer.Domain
{
    public class FluentDatabase : IFluentDatabase
    {
        /// <summary>
        /// Source of the connection string, also passed whole to each DatabaseCommand.
        /// </summary>
        private readonly DatabaseSettings _settings;

        public FluentDatabase( DatabaseSettings settings )
        {
            _settings = settings;
        }

        public string ConnectionString => _settings.ConnectionString;

        /// <summary>
        /// With no filters and no Top configured the builder emits TRUNCATE TABLE, so an empty
        /// delegate clears the whole table; the result is whatever ExecuteNonQuery reports.
        /// </summary>
        public int DeleteFrom( string tableName, Action<IDeleteCommandBuilder> configureDelegate )
        {
            var builder = new DeleteCommandBuilder( GetSchemaTable( tableName ) );
            configureDelegate( builder );

            return ExecuteNonQuery( builder.CommandText, builder.CommandTimeout, builder.CommandParameters );
        }

        /// <summary>
        /// SqlCommandBuilder.DeriveParameters asks the server for the procedure's parameter list,
        /// which needs the open connection CreateConnection supplies; each derived SqlParameter,
        /// including the return value, is copied into a ParameterInfo.
        /// </summary>
        public ProcedureInfo GetProcedure( string name )
        {
            using ( var connection = CreateConnection() )
            using ( var command = connection.CreateCommand() )
            {
                command.CommandText = name;
                command.CommandType = CommandType.StoredProcedure;
                SqlCommandBuilder.DeriveParameters( command );

                var procedureInfo = new ProcedureInfo( name );

                foreach ( SqlParameter parameter in command.Parameters )
                {
                    var parameterInfo = new ParameterInfo
                    {
                        Name = parameter.ParameterName,
                        ProviderType = parameter.SqlDbType,
                        DataType = parameter.SqlDbType.ToDataType(),
                        Direction = parameter.Direction,
                        DefaultValue = parameter.SqlValue,
                        Size = parameter.Size,
                        IsNullable = parameter.IsNullable
                    };

                    procedureInfo.Parameters.Add( parameterInfo );
                }

                return procedureInfo;
            }
        }

        /// <summary>
        /// Two passes: column metadata from a schema-only query, then column defaults and
        /// encryption from a second query; the second pass is what gives filters on encrypted
        /// columns their Size and precision in AddFilterParameter.
        /// </summary>
        public SchemaTable GetSchemaTable( string tableName )
        {
            var schemaTable = GetRawSchemaTable( tableName );
            return UpdateRawSchemaTable( schemaTable );
        }

        /// <summary>
        /// Matches result rows by the column name at ordinal 2, sets HasColumnDefault from ordinal
        /// 3 (non-zero means true) and EncryptionType from ordinal 4 when it is not NULL. Rows for
        /// columns the table lacks, such as ones skipped as not writeable, are ignored. The table
        /// is updated in place and also returned.
        /// </summary>
        public SchemaTable UpdateRawSchemaTable( SchemaTable schemaTable )
        {
            using ( var connection = CreateConnection() )
            using ( var command = SqlConnectionEx.CreateCommand( connection, Resource.GetColumnInfoSql ) )
            {
                var schemaNameParam = SqlCommandEx.CreateParameter( command, "@SchemaName" );
                schemaNameParam.Value = schemaTable.SchemaName;
                command.Parameters.Add( schemaNameParam );

                var tableNameParam = SqlCommandEx.CreateParameter( command, "@TableName" );
                tableNameParam.Value = schemaTable.TableName;
                command.Parameters.Add( tableNameParam );

                using ( var reader = command.ExecuteReader() )
                {
                    while ( reader.Read() )
                    {
                        var columnName = reader.GetString( 2 );

                        if ( !schemaTable.TryGetColumn( columnName, out var column ) )
                        {
                            continue;
                        }

                        column.HasColumnDefault = reader.GetInt32( 3 ) != 0;

                        if ( !reader.IsDBNull( 4 ) )
                        {
                            column.EncryptionType = (EncryptionType)reader.GetInt32( 4 );
                        }
                    }
                }
            }

            return schemaTable;
        }

        /// <summary>
        /// Only the table name, passed through GetSafeTableName, is formatted into the query text;
        /// CommandBehavior.SchemaOnly returns result metadata without rows, and a null schema table
        /// throws.
        /// </summary>
        private SchemaTable GetRawSchemaTable( string qualifiedTableName )
        {
            var schemaTable = new SchemaTable( qualifiedTableName );

            using ( var connection = CreateConnection() )
            {
                var safeTableName = Strings.GetSafeTableName( qualifiedTableName );
                var commandText = StringEx.FormatWith( Resource.GetTableSchemaSql, safeTableName );

                using ( var reader = SqlConnectionEx.CreateCommand( connection, commandText ).ExecuteReader( CommandBehavior.SchemaOnly ) )
                {
                    var rawSchema = reader.GetSchemaTable() ?? throw ExceptionFactory.SchemaTableNullException( qualifiedTableName );

                    foreach ( DataRow row in rawSchema.Rows )
                    {
                        var columnName = DataRowEx.GetValue<string>( row, "ColumnName" );
                        var providerType = (SqlDbType)row["ProviderType"];

                        // Columns whose provider type is not writeable are left out of Columns
                        // entirely, so later GetColumn lookups report them as invalid.
                        if ( !SqlDbTypeEx.IsWriteable( providerType ) )
                        {
                            continue;
                        }

                        var columnInfo = new ColumnInfo
                        {
                            TableName = qualifiedTableName,
                            ColumnName = columnName,
                            ProviderType = providerType,
                            DataType = DataRowEx.GetValue<Type>( row, "DataType" ),
                            IsNullAllowed = DataRowEx.GetValue<bool>( row, "AllowDBNull" ),
                            IsIdentity = DataRowEx.GetValue<bool>( row, "IsIdentity" ),
                            IsReadonly = DataRowEx.GetValue<bool>( row, "IsReadOnly" ),
                            Size = DataRowEx.GetValueOrDefault<int?>( row, "ColumnSize" ),
                            IsSearchable = SqlDbTypeEx.IsSearchable( providerType ),
                            NumericPrecision = DataRowEx.GetValueOrDefault<byte?>( row, "NumericPrecision" ),
                            NumericScale = DataRowEx.GetValueOrDefault<byte?>( row, "NumericScale" )
                        };

                        // Indexer assignment, so a repeated column name keeps the last row instead
                        // of throwing.
                        schemaTable.Columns[columnInfo.ColumnName] = columnInfo;
                    }

                    return schemaTable;
                }
            }
        }

        /// <summary>
        /// For tables with an identity column the builder appends SELECT SCOPE_IDENTITY(), so the
        /// scalar result is the new identity value; otherwise DBNull.Value is returned.
        /// </summary>
        public object InsertInto( string tableName, Action<IInsertCommandBuilder> configureDelegate )
        {
            var table = GetSchemaTable( tableName );

            var builder = new InsertCommandBuilder( table );
            configureDelegate( builder );

            if ( table.HasIdentityColumn )
            {
                return ExecuteScaler( builder.CommandText, builder.CommandTimeout, builder.CommandParameters );
            }

            ExecuteNonQuery( builder.CommandText, builder.CommandTimeout, builder.CommandParameters );
            return DBNull.Value;
        }

        public int ExecuteNonQuery( string commandText, int? commandTimeout = null, IEnumerable<ParameterValue> parameters = null )
        {
            var database = new DatabaseCommand( _settings );
            return database.ExecuteNonQuery( commandText, commandTimeout, parameters );
        }

        /// <summary>
        /// Rows are converted with ToPsObject lazily, as the caller enumerates the result.
        /// </summary>
        public IEnumerable<PSObject> ExecuteQuery( string commandText, int? commandTimeout = null, IEnumerable<ParameterValue> parameters = null )
        {
            var database = new DatabaseCommand( _settings );

            return database.ExecuteQuery( commandText, commandTimeout, parameters ).Select( x => x.ToPsObject() );
        }

        public object ExecuteScaler( string commandText, int? commandTimeout = null, IEnumerable<ParameterValue> parameters = null )
        {
            var database = new DatabaseCommand( _settings );
            return database.ExecuteScaler( commandText, commandTimeout, parameters );
        }

        /// <summary>
        /// Reads the procedure's parameters once, up front, and hands them with the connection
        /// string to FluentProcedure.
        /// </summary>
        public IFluentProcedure InvokeProcedure( string procedureName )
        {
            var info = GetProcedure( procedureName );
            return new FluentProcedure( ConnectionString, info );
        }

        /// <summary>
        /// As an iterator, the connection opens only when enumeration starts and is disposed when
        /// it finishes or the enumerator is disposed; ListProcedureNames, ListTableNames and
        /// GetViewNames behave the same way.
        /// </summary>
        public IEnumerable<string> ListDatabaseNames()
        {
            using ( var connection = CreateConnection() )
            using ( var command = SqlConnectionEx.CreateCommand( connection, Resource.GetDatabaseNamesSql ) )
            using ( var reader = command.ExecuteReader() )
            {
                while ( reader.Read() )
                {
                    yield return reader.GetString( 0 );
                }
            }
        }

        public IEnumerable<string> ListProcedureNames()
        {
            using ( var connection = CreateConnection() )
            using ( var command = SqlConnectionEx.CreateCommand( connection, Resource.GetProcedureNamesSql ) )
            using ( var reader = command.ExecuteReader() )
            {
                while ( reader.Read() )
                {
                    var schemaName = reader.GetString( 0 );
                    var procedureName = reader.GetString( 1 );
                    yield return schemaName.GetQualifiedName(procedureName);
                }
            }
        }

        public IEnumerable<string> ListTableAndViewNames()
        {
            // Both lists are read in full and sorted with the default string comparer, so tables
            // and views appear interleaved by name.
            var tables = ListTableNames().Concat( GetViewNames() ).ToList();
            tables.Sort();
            return tables;
        }

        public IEnumerable<string> ListTableNames()
        {
            using ( var connection = CreateConnection() )
            using ( var command = SqlConnectionEx.CreateCommand( connection, Resource.GetTableNamesSql ) )
            using ( var reader = command.ExecuteReader() )
            {
                while ( reader.Read() )
                {
                    var schemaName = reader.GetString( 0 );
                    var tableName = reader.GetString( 1 );
                    yield return schemaName.GetQualifiedName(tableName);
                }
            }
        }

        public IEnumerable<PSObject> SelectRows( string tableName, Action<ISelectCommandBuilder> configureDelegate )
        {
            var selectCommandBuilder = new SelectCommandBuilder( GetSchemaTable( tableName ) );
            configureDelegate( selectCommandBuilder );

            return ExecuteQuery( selectCommandBuilder.CommandText, selectCommandBuilder.CommandTimeout,
                selectCommandBuilder.CommandParameters );
        }

        /// <summary>
        /// As is set to "RowCount" before the delegate runs, so the delegate may still replace it;
        /// each result row's first value is converted to long and the list is materialised before
        /// returning.
        /// </summary>
        public IEnumerable<long> GetGroupedRowCount( string tableName, Action<IGetRowCountCommandBuilder> configureDelegate )
        {
            var getRowCountCommandBuilder =
                new GetRowCountCommandBuilder( GetSchemaTable( tableName ) ) { As = "RowCount" };
            configureDelegate( getRowCountCommandBuilder );

            var databaseCommand = new DatabaseCommand( _settings );

            var rawResults = databaseCommand.ExecuteQuery( getRowCountCommandBuilder.CommandText,
                getRowCountCommandBuilder.CommandTimeout, getRowCountCommandBuilder.CommandParameters );

            return rawResults.Select( x => Convert.ToInt64( x.GetValue( 0 ) ) ).ToList();
        }


        /// <summary>
        /// Reads the single scalar that the builder's count query returns and converts it to long.
        /// </summary>
        public long GetRowCount( string tableName, Action<IGetRowCountCommandBuilder> configureDelegate )
        {
            var getRowCountCommandBuilder =
                new GetRowCountCommandBuilder( GetSchemaTable( tableName ) );
            configureDelegate( getRowCountCommandBuilder );

            return Convert.ToInt64( ExecuteScaler( getRowCountCommandBuilder.CommandText,
                getRowCountCommandBuilder.CommandTimeout, getRowCountCommandBuilder.CommandParameters ) );
        }

        public int Update( string tableName, Action<IUpdateCommandBuilder> configureDelegate )
        {
            var updateCommandBuilder = new UpdateCommandBuilder( GetSchemaTable( tableName ) );
            configureDelegate( updateCommandBuilder );

            return ExecuteNonQuery( updateCommandBuilder.CommandText,
                updateCommandBuilder.CommandTimeout, updateCommandBuilder.CommandParameters );
        }

        public IEnumerable<string> GetViewNames()
        {
            using ( var connection = CreateConnection() )
            using ( var command = SqlConnectionEx.CreateCommand( connection, Resource.GetViewNamesSql ) )
            using ( var reader = command.ExecuteReader() )
            {
                while ( reader.Read() )
                {
                    var schemaName = reader.GetString( 0 );
                    var viewName = reader.GetString( 1 );
                    yield return schemaName.GetQualifiedName(viewName);
                }
            }
        }

        /// <summary>
        /// Returns an already open connection that the caller owns and must dispose; every caller
        /// here wraps it in a using.
        /// </summary>
        private SqlConnection CreateConnection()
        {
            var connection = new SqlConnection( ConnectionString );
            connection.Open();
            return connection;
        }
    }
}
