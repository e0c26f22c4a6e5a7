/*
 * Builds the select-rows design surface in stages: first a database, then a table or view, then
 * whether encrypted columns are included. Only after those choices does it declare parameters,
 * filters and outputs from the table's schema. Each stage returns early until the earlier choice
 * is made, so a partly filled design shows only the list needed next. The database handle is
 * opened twice: once to list tables, and again with the chosen encryption setting before the
 * schema is read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class SelectRowsActivityDesigner : SqlActivityDesigner
    {
        public SelectRowsActivityDesigner(IDatabaseServer databaseServer)
            : base(databaseServer)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            string databaseName = context.GetDatabaseName();

            context.AddDiscovery("Database Name")
                    .WithValues(ListDatabaseNames())
                    .WithValue(databaseName);

            if (string.IsNullOrEmpty(databaseName))
            {
                return;
            }

            // Tables are listed with encryption off, because the encryption choice is not offered
            // until a table is picked.
            var fluentDatabase = GetDatabase(databaseName, enableAe: false);

            // A changed database clears the table choice, since a name from the previous database
            // may not exist in the new list.
            var tableName = context.HasDatabaseNameChanged() ? string.Empty : context.Properties.GetValueOrDefault("Table Name");
            var obj = context.AddDiscovery("Table Name");

            var tableNames = fluentDatabase
                                    .ListTableAndViewNames();

            obj.WithValues(tableNames)
                    .WithValue(tableName);

            if (string.IsNullOrEmpty(tableName))
            {
                return;
            }

            bool aeEnabled = context.IsColumnEncryptionEnabled();
            context.AddDiscovery("Include Encrypted Columns")
                    .WithValues(new object[]
                                {
                                    bool.FalseString,
                                    bool.TrueString
                                })
                    .WithValue(aeEnabled.ToString());

            // The database is reopened so that the schema read below reflects the encryption
            // choice.
            fluentDatabase = GetDatabase(databaseName, aeEnabled);

            context.AddParameter("Connection")
                    .WithDataType(typeof(Hashtable))
                    .IsMandatory(true);

            context.AddParameter("Command Timeout")
                    .WithDataType(typeof(int))
                    .IsMandatory(false);

            context.AddParameter("Descending")
                    .WithDataType(typeof(bool))
                    .WithDefaultValue(false)
                    .IsMandatory(false);

            var schemaTable = fluentDatabase.GetSchemaTable(tableName);

            // Only searchable columns are offered for ordering. SelectRowsActivityFinalizer passes
            // this parameter on as OrderBy.
            context.AddParameter("Order By")
                    .WithDataType(typeof(string))
                    .IsMandatory(false)
                    .WithValues(
                        schemaTable.SearchableColumns
                                    .Select(x => x.ColumnName));

            context.AddParameter("Top")
                    .WithDataType(typeof(int))
                    .IsMandatory(false);

            // Filters and outputs are derived from the same schema table and encryption flag, so
            // they stay consistent with the chosen table.
            context.AddFiltersForTable(schemaTable, aeEnabled);
            context.AddOutputsForTable(schemaTable, aeEnabled);
        }
    }
}
