/*
 * Designs an update of a table or writable view. Once the chosen name resolves to a schema, it
 * adds connection and timeout, a filter per searchable column and an optional dynamic input per
 * mutable column.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Oracle.Domain;
using System.Collections;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Oracle.Discovery
{
    public class UpdateActivityDesigner : OracleActivityDesigner
    {
        public UpdateActivityDesigner(
            IDatabaseGateway database)
            : base(database)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            IEnumerable<string> tables = this.GetTableAndWriteableViewNames();

            context.Properties.TryGetValue(Names.TableName, out var tableName);

            if (tableName.IsNullOrEmpty() || !TryGetSchema(tableName, out var schema))
            {
                context.AddDiscovery(Names.TableName)
                    .WithOptions(tables);

                return;
            }

            context.AddDiscovery(Names.TableName)
                .WithOptions(tables)
                .WithValue(tableName);

            context.AddParameter(Names.Connection)
                .WithDataType(typeof(Hashtable))
                .IsMandatory();

            context.AddParameter(Names.CommandTimeout)
                .WithDataType(typeof(int))
                .IsMandatory(false);

            // Filters are added before the column inputs; the finalizer turns them into its
            // Filters expression.
            context.AddFiltersForTable(schema);

            // Unlike in insert, every column input is optional whatever the column's nullability,
            // so a design may set only some columns.
            foreach(var column in schema.ListMutableColumns())
            {
                context.AddParameter(column.ColumnName)
                    .WithDataType(column.DataType)
                    .IsMandatory(false)
                    .IsDynamic();
            }
        }
    }
}
