/*
 * Builds the design surface for a delete-rows activity in stages: first the database, then the
 * table, then the encryption toggle, the connection and timeout parameters and per-column filters.
 * Each stage appears only after the one before it has a non-blank value, so an early return keeps
 * the later fields hidden.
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
            var databaseName = context.Properties.GetValueOrDefault(DesignTimeKeys.DatabaseName);
            context.AddDiscovery(DesignTimeKeys.DatabaseName).WithOptions(ListDatabaseNames()).WithValue(databaseName);

            // A blank or whitespace-only name stops here, leaving only the database picker on
            // screen.
            if (string.IsNullOrWhiteSpace(databaseName)) return;

            // Choosing a different database clears the table, so a table name from the old
            // database is not carried over.
            var schemaTableName = context.HasPropertyChanged(DesignTimeKeys.DatabaseName)
                ? string.Empty
                : context.Properties.GetValueOrDefault(DesignTimeKeys.TableName);

            context.AddDiscovery(DesignTimeKeys.TableName).WithOptions(ListTableAndViewNames(databaseName)).WithValue(schemaTableName);

            if (string.IsNullOrWhiteSpace(schemaTableName)) return;

            var alwaysEncrypted = context.IsColumnEncryptionEnabled();

            context.AddDiscovery(DesignTimeKeys.IncludeEncryptedColumns)
                   .WithOptions(bool.FalseString, bool.TrueString)
                   .WithValue(alwaysEncrypted.ToString());

            // The schema is read with the encryption flag, so the filters built from it follow the
            // toggle.
            var schemaTable = GetSchemaTable(databaseName, schemaTableName, alwaysEncrypted);

            context.AddParameter(CommandActivityParameters.Connection).WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter(DesignTimeKeys.CommandTimeout).WithDataType(typeof(int)).IsMandatory(false);

            context.AddFiltersForTable(schemaTable, alwaysEncrypted);
        }
    }
}
