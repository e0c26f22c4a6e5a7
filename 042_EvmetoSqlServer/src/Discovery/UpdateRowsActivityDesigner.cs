/*
 * Builds the design-time form for updating rows. After a database and table are chosen, it adds
 * the encryption choice, the connection and timeout parameters, one filter per eligible searchable
 * column to pick the rows, and one optional dynamic parameter per modifiable column for the new
 * values.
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
                   .WithValues(ListDatabaseNames())
                   .WithValue(databaseName);

            if (string.IsNullOrEmpty(databaseName))
            {
                return;
            }

            var database = GetDatabase(databaseName);
            
            // Changing the database resets the table choice.
            var tableName = context.HasPropertyChanged("Database Name")
                                ? string.Empty
                                : context.Properties.GetValueOrDefault("Table Name");

            context.AddDiscovery("Table Name")
                   .WithValues(database.ListTableAndViewNames())
                   .WithValue(tableName);

            // Filters and value parameters wait until a table is chosen.
            if (string.IsNullOrEmpty(tableName))
            {
                return;
            }

            var alwaysEncrypted = context.IsColumnEncryptionEnabled();
            
            // Set encryption before invoking GetDatabase()
            context.AddDiscovery("Include Encrypted Columns")
                    .WithValues(bool.FalseString, bool.TrueString)
                    .WithValue(alwaysEncrypted.ToString());

            // Fetched again with the encryption flag, so the schema read below comes from this
            // instance.
            database = GetDatabase(databaseName, alwaysEncrypted);

            context.AddParameter(Names.Parameter.Connection)
                   .WithDataType(typeof(Hashtable))
                   .IsMandatory(true);

            context.AddParameter(Names.Design.CommandTimeout)
                   .WithDataType(typeof(int))
                   .IsMandatory(false);

            var target = database.GetSchemaTable(tableName);
            context.AddFiltersForTable(target, alwaysEncrypted);

            // With the flag on, any encrypted column, randomized or deterministic, can be set,
            // while only deterministic ones become filters. Every value parameter is optional, so
            // an update may set any subset of columns.
            foreach (var column in target.ModifiableColumns.Where(c => !c.EncryptionType.HasValue || alwaysEncrypted))
            {
                context.AddParameter(column.ColumnName)
                       .WithDataType(column.DataType)
                       .IsMandatory(false)
                       .IsDynamic(true);
            }
        }
    }
}
