/*
 * Builds the design form for a row-delete activity in two stages. Until the chosen table name
 * resolves to a schema, only a table picker is shown. After that, the picker keeps its value and
 * the form adds a mandatory Hashtable connection, an optional integer timeout, and filters built
 * from the table's columns.
 */
using System.Collections;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Oracle.Domain;

namespace Evmeto.Oracle.Discovery
{
    public class DeleteActivityDesigner : OracleActivityDesigner
    {
        public DeleteActivityDesigner(IDatabaseGateway database)
            : base(database)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var tableNames = Database.GetTableNames();
            string tableName;
            context.Properties.TryGetValue("Table Name", out tableName);

            SchemaTable schema;

            // An empty name, or one that TryGetSchema rejects, returns with the picker alone.
            if (tableName.IsNullOrEmpty() || !TryGetSchema(tableName, out schema))
            {
                context.AddDiscovery("Table Name")
                    .WithOptions(tableNames);

                return;
            }

            context.AddDiscovery("Table Name")
                .WithOptions(tableNames)
                .WithValue(tableName);

            context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            context.AddParameter("Command Timeout")
                .WithDataType(typeof(int))
                .IsMandatory(false);

            context.AddFiltersForTable(schema);
        }
    }
}
