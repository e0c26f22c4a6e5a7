/*
 * Builds the design-time form for inserting one row, in stages: database, then table or view, then
 * the encryption choice, the connection and timeout parameters, and finally one dynamic input
 * parameter per modifiable column. An empty database or table selection ends the pass early, and
 * the later stages are added on a pass after the user has chosen.
 */
using System.Collections;
using System.Linq;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class InsertRowActivityDesigner : SqlActivityDesigner
    {
        public InsertRowActivityDesigner(IDatabaseServer databaseServer)
            : base(databaseServer)
        {
        }
        public override void DesignActivity(IDesignContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault("Database Name");

            context.AddDiscovery("Database Name")
                   .WithDescription("The database you want to connect to.")
                   .WithValues(ListDatabaseNames())
                   .WithValue(databaseName);

            if (string.IsNullOrWhiteSpace(databaseName))
            { 
                return;
            }

            IFluentDatabase database = GetDatabase(databaseName);

            // Changing the database clears the table, so a name from the old database is not
            // offered as the current choice.
            var tableName = context.HasPropertyChanged("Database Name")
                                ? string.Empty
                                : context.Properties.GetValueOrDefault("Table Name");

            context.AddDiscovery("Table Name")
                   .WithDescription("The database table that you want to connect to.")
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

            // The database is fetched again with the encryption flag, so the schema read below
            // comes from it rather than from the unflagged instance used for the table list.
            database = GetDatabase(databaseName, alwaysEncrypted);

            context.AddParameter(Names.Parameter.Connection)
                   .WithDataType(typeof(Hashtable))
                   .IsMandatory(true);

            context.AddParameter(Names.Design.CommandTimeout)
                   .WithDataType(typeof(int))
                   .IsMandatory(false);

            var target = database.GetSchemaTable(tableName);
            
            // With encryption off, encrypted columns are left out. A column is mandatory exactly
            // when it does not allow null, so every NOT NULL column must be supplied.
            foreach (var column in target.ModifiableColumns.Where(c => !c.IsEncrypted || alwaysEncrypted))
            {
                context.AddParameter(column.ColumnName)
                       .WithDataType(column.DataType)
                       .IsMandatory(!column.IsNullAllowed)
                       .IsDynamic(true);
            }
        }
    }
}
