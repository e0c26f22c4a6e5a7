/*
 * Builds and runs a DELETE for one table. Filters come as PowerShell objects or as ready
 * descriptors, and Execute returns the count from ExecuteNonQuery.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.SqlServer.Domain
{
    public class FluentDeleteCommand : FluentCommandBase, IFluentDeleteCommand, IDatabaseCommandBuilder
    {
        public FluentDeleteCommand(DatabaseSettings settings, SchemaTable table)
            : base(settings, table)
        {
        }

        public int Execute(int? commandTimeout = default)
        {
            return ExecuteNonQuery(commandTimeout);
        }

        public IFluentDeleteCommand Where(IEnumerable<PSObject> filterValues)
        {
            AddFilters(filterValues);
            return this;
        }

        /// <summary>
        /// Descriptors are appended without parsing. Their column names are checked only when the
        /// text is built.
        /// </summary>
        public IFluentDeleteCommand Where(IEnumerable<FilterDescriptor> filters)
        {
            foreach (var filter in filters)
            {
                Filters.Add(filter);
            }

            return this;
        }

        protected override string BuildCommandText()
        {
            // With no filters, the whole table is emptied with TRUNCATE TABLE instead of a DELETE
            // without WHERE.
            if (!Filters.Any())
            {
                return "TRUNCATE TABLE " + TableName;
            }

            var whereClause = GenerateWhereExpression();

            return $"DELETE FROM {TableName} WHERE {whereClause}";
        }
    }
}
