/*
 * Designs a row query over a table or view. After the chosen name resolves to a schema, it adds
 * connection and timeout, ordering and paging options, a filter per searchable column and an
 * output per column.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Oracle.Domain;
using System.Linq;
using System.Collections;

namespace Evmeto.Oracle.Discovery
{
    public class SelectActivityDesigner : OracleActivityDesigner
    {
        public SelectActivityDesigner(
            IDatabaseGateway database)
            : base(database)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            // Views are offered too, unlike in the insert designer.
            IEnumerable<string> tableNames = this.GetTableAndViewNames();

            context.Properties.TryGetValue(Names.TableName, out var tableName);

            if(tableName.IsNullOrEmpty() || !TryGetSchema(tableName, out var schema))
            {
                context.AddDiscovery(Names.TableName)
                    .WithOptions(tableNames);

                return;
            }

            context.AddDiscovery(Names.TableName)
                .WithOptions(tableNames)
                .WithValue(tableName);

            context.AddParameter(Names.Connection)
                .WithDataType(typeof(Hashtable))
                .IsMandatory();

            context.AddParameter(Names.CommandTimeout)
                .WithDataType(typeof(int))
                .IsMandatory(false);

            // Descending is the only parameter here given a default, and that default is true.
            context.AddParameter(Names.Descending)
                .WithDataType(typeof(bool))
                .WithDefaultValue(true)
                .IsMandatory(false);

            // The ordering choices are the schema's column names, taken from the Columns keys.
            context.AddParameter(Names.OrderBy)
                .WithDataType(typeof(string))
                .IsMandatory(false)
                .WithOptions(schema.Columns.Keys);

            // Top and Offset are plain optional integers; Percent and WithTies below are optional
            // booleans.
            context.AddParameter(Names.Top)
                .WithDataType(typeof(int))
                .IsMandatory(false);

            context.AddParameter(Names.Offset)
                .WithDataType(typeof(int))
                .IsMandatory(false);

            context.AddParameter(Names.Percent)
                .WithDataType(typeof(bool))
                .IsMandatory(false);

            context.AddParameter(Names.WithTies)
                .WithDataType(typeof(bool))
                .IsMandatory(false);

            // Filters and outputs are added last, after the fixed parameters. Filters come only
            // from searchable columns, outputs from all of them.
            context.AddFiltersForTable(schema);
            context.AddOutputsForTable(schema);
        }
    }
}
