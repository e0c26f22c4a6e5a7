/*
 * Builds the design-time form for deleting rows in stages: first a database, then a table or view,
 * then the encryption choice, the connection and timeout parameters and one filter per eligible
 * column. Each stage returns early while its selection is empty, so the form grows by one level on
 * each design pass. The database is fetched twice: once to list tables, and again with the
 * encryption flag before the schema is read.
 */
using System.Collections;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class DeleteRowsActivityDesigner : SqlActivityDesigner
    {
        public DeleteRowsActivityDesigner(IDatabaseServer server) : base(server)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault("Database Name");

            context.AddDiscovery("Database Name")
                   .WithValues(ListDatabaseNames())
                   .WithValue(databaseName);

            if (string.IsNullOrWhiteSpace(databaseName))
            {
                return;
            }

            var database = GetDatabase(databaseName);

            // Changing the database clears the table name, so a table picked under the old
            // database is not offered as the current choice.
            var tableName = context.HasPropertyChanged("Database Name")
                                ? string.Empty
                                : context.Properties.GetValueOrDefault("Table Name");

            context.AddDiscovery("Table Name")
                   .WithValues(database.ListTableAndViewNames())
                   .WithValue(tableName);

            if (string.IsNullOrWhiteSpace(tableName))
            {
                return;
            }

            var alwaysEncrypted = context.IsColumnEncryptionEnabled();

            // Set encryption before invoking GetDatabase()
            context.AddDiscovery("Include Encrypted Columns")
                    .WithValues(bool.FalseString, bool.TrueString)
                    .WithValue(alwaysEncrypted.ToString());

            // Fetched again with the encryption flag so that the schema read next comes from this
            // instance, not from the unflagged one used for the table list.
            database = GetDatabase(databaseName, alwaysEncrypted);

            var schemaTable = database.GetSchemaTable(tableName);

            context.AddParameter(Names.Parameter.Connection)
                   .WithDataType(typeof(Hashtable))
                   .IsMandatory(true);

            context.AddParameter(Names.Design.CommandTimeout)
                   .WithDataType(typeof(int))
                   .IsMandatory(false);

            context.AddFiltersForTable(schemaTable, alwaysEncrypted);
        }
    }
}
