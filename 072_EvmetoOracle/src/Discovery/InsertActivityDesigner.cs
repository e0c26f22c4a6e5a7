/*
 * Builds the design for inserting a row into a table, in two stages. Until a table name is set and
 * its schema resolves, only the table picker is offered. Once it resolves, the picker keeps the
 * chosen value, and connection, timeout and one input per mutable column are added.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Oracle.Domain;
using System.Collections;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Oracle.Discovery
{
    public class InsertActivityDesigner : OracleActivityDesigner
    {
        public InsertActivityDesigner(
            IDatabaseGateway database)
            : base(database)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            // Fetched on every call, and only table names, not views, are offered.
            IEnumerable<string> tableNames = this.GetTableNames();

            context.Properties.TryGetValue(Names.TableName, out var tableName);

            if (tableName.IsNullOrEmpty() || !TryGetSchema(tableName, out var schema))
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

            // Each mutable column becomes a dynamic input that is mandatory exactly when the
            // column disallows nulls.
            foreach(var column in schema.ListMutableColumns())
            {
                context.AddParameter(column.ColumnName)
                    .WithDataType(column.DataType)
                    .IsDynamic()
                    .IsMandatory(!column.IsNullAllowed);
            }
        }
    }
}
