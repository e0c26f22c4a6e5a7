/*
 * Designs an update activity in stages: database, then table, then the encryption choice,
 * connection and timeout, filters, and one value parameter per modifiable column. Choosing a
 * different database clears the table name, so a table from the old database is never looked up.
 * One encryption flag from the context governs the schema lookup, the filters and the value
 * parameters.
 */
using System.Collections;
using System.Linq;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class UpdateRowsActivityDesigner : SqlActivityDesigner
    {
        public UpdateRowsActivityDesigner(IDatabaseServer databaseServer)
            : base(databaseServer)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault("Database Name");
            context.AddDiscovery("Database Name")
                .WithOptions(ListDatabaseNames())
                .WithValue(databaseName);

            // Should exit here if the database name isn't set.
            if (string.IsNullOrEmpty(databaseName))
            {
                return;
            }

            // Clear the table name if the database has changed
            var tableName = context.HasPropertyChanged("Database Name")
                ? string.Empty
                : context.Properties.GetValueOrDefault("Table Name");

            context.AddDiscovery("Table Name")
                .WithOptions(ListTableAndViewNames(databaseName))
                .WithValue(tableName);

            // Should exit here if the table name isn't set.
            if (string.IsNullOrEmpty(tableName))
            {
                return;
            }

            // The same flag is shown as the current option and used for the schema, filters and
            // columns below, so all three agree.
            var columnEncryptionEnabled = context.IsColumnEncryptionEnabled();
            // The options are the strings "False" and "True", which the finalizer later parses
            // back with bool.TryParse.
            context.AddDiscovery("Include Encrypted Columns")
                .WithOptions(false.ToString(), true.ToString())
                .WithValue(columnEncryptionEnabled.ToString());

            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);

            context.AddParameter("Command Timeout").WithDataType(typeof(int)).IsMandatory(false);

            var schemaTable = GetSchemaTable(databaseName, tableName, columnEncryptionEnabled);
            context.AddFiltersForTable(schemaTable, columnEncryptionEnabled);
            
            // Encrypted modifiable columns are all included when encryption is on, any encryption
            // type; filters take only deterministic ones.
            var outputColumns = schemaTable.GetModifiableColumns().Where(c => c.EncryptionType == null || columnEncryptionEnabled);
            foreach (var column in outputColumns)
            {
                // Each column value is optional and dynamic, so no column has to be given a value.
                context.AddParameter(column.ColumnName)
                    .WithDataType(column.DataType)
                    .IsMandatory(false)
                    .IsDynamic(true);
            }
        }
    }
}
