/*
 * Builds the design surface for a select-rows activity: database, table and encryption toggle in
 * stages, then ordering, top-N and paging parameters, filters and output columns for the chosen
 * table. The designer offers every option at once, and the finalizer decides which combinations
 * are valid.
 */
using System.Collections;
using System.Linq;

using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class SelectRowsActivityDesigner : SqlActivityDesigner
    {
        public SelectRowsActivityDesigner(IDatabaseServer databaseServer) : base(databaseServer)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault(DesignTimeKeys.DatabaseName);
            context.AddDiscovery(DesignTimeKeys.DatabaseName).WithOptions(ListDatabaseNames()).WithValue(databaseName);

            // Only null or empty stops here; whitespace-only text passes.
            if (string.IsNullOrEmpty(databaseName)) return;

            var schemaTableName = context.HasPropertyChanged(DesignTimeKeys.DatabaseName)
                ? string.Empty
                : context.Properties.GetValueOrDefault(DesignTimeKeys.TableName);

            context.AddDiscovery(DesignTimeKeys.TableName).WithOptions(ListTableAndViewNames(databaseName)).WithValue(schemaTableName);

            if (string.IsNullOrEmpty(schemaTableName)) return;

            var alwaysEncrypted = context.IsColumnEncryptionEnabled();

            context.AddDiscovery(DesignTimeKeys.IncludeEncryptedColumns)
                .WithOptions(bool.FalseString, bool.TrueString)
                .WithValue(alwaysEncrypted.ToString());

            context.AddParameter(CommandActivityParameters.Connection).WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter(DesignTimeKeys.CommandTimeout).WithDataType(typeof(int)).IsMandatory(false);
            // Descending defaults to false when the user leaves it unset.
            context.AddParameter(SelectRowsActivityParameters.Descending).WithDataType(typeof(bool))
                .WithDefaultValue(false).IsMandatory(false);

            var schemaTable = GetSchemaTable(databaseName, schemaTableName, alwaysEncrypted);
            // Only searchable columns are offered as sort keys.
            var columns = schemaTable.GetSearchableColumns().Select(x => x.ColumnName);

            // The literal key "Order By" must match the key the finalizer reads and checks.
            context.AddParameter("Order By").WithDataType(typeof(string))
                .IsMandatory(false).WithOptions(columns);

            // Top, Percent and WithTies form one group, and Offset and FetchNext form another. The
            // finalizer rejects Top mixed with paging and requires Top for Percent and WithTies.
            context.AddParameter(SelectRowsActivityParameters.Top).WithDataType(typeof(int)).IsMandatory(false);
            context.AddParameter(SelectRowsActivityParameters.Percent).WithDataType(typeof(bool)).IsMandatory(false);
            context.AddParameter(SelectRowsActivityParameters.WithTies).WithDataType(typeof(bool)).IsMandatory(false);

            context.AddParameter(SelectRowsActivityParameters.Offset).WithDataType(typeof(int)).IsMandatory(false);
            context.AddParameter(SelectRowsActivityParameters.FetchNext).WithDataType(typeof(int)).IsMandatory(false);

            // Filters and outputs are built from the same schema and encryption flag.
            context.AddFiltersForTable(schemaTable, alwaysEncrypted);
            context.AddOutputsForTable(schemaTable, alwaysEncrypted);
        }
    }
}
