/*
 * Builds the design surface for a row-count activity in stages: database, table, encryption
 * toggle, then connection, timeout, column, group-by and distinct options plus filters. It
 * declares a long result. Each stage needs a non-empty choice in the one before it before anything
 * further is offered.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class GetRowCountDesigner : SqlActivityDesigner
    {
        public GetRowCountDesigner(IDatabaseServer databaseServer) : base(databaseServer)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var databaseName = context.GetDatabaseName();
            context.AddDiscovery(DesignTimeKeys.DatabaseName).WithOptions(ListDatabaseNames()).WithValue(databaseName);

            // Only null or empty stops here; whitespace-only text goes on to table discovery.
            if (string.IsNullOrEmpty(databaseName)) return;

            var schemaTableName = context.HasDatabaseNameChanged()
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

            var schemaTable = GetSchemaTable(databaseName, schemaTableName, alwaysEncrypted);
            // ToList runs the query once, so the same searchable column names feed both the column
            // picker and the group-by picker.
            var columns = schemaTable.GetSearchableColumns().Select(x => x.ColumnName).ToList();

            context.AddParameter(DesignTimeKeys.ColumnName)
                   .WithDataType(typeof(string))
                   .IsMandatory(false)
                   .WithOptions(columns);

            context.AddParameter(DesignTimeKeys.GroupBy)
                   .WithDataType(typeof(string))
                   .IsMandatory(false)
                   .WithOptions(columns);

            // Distinct is offered on its own here, but the finalizer rejects it unless a column
            // name is also set.
            context.AddParameter(GetRowCountActivityParameters.Distinct)
                   .WithDataType(typeof(bool))
                   .IsMandatory(false);

            context.AddFiltersForTable(schemaTable, alwaysEncrypted);

            context.AddOutputType(typeof(long));
        }
    }
}
