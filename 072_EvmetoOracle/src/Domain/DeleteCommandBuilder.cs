/*
 * Builds and runs a DELETE against one schema table. Filters are collected through the fluent
 * Where calls, and the statement form is chosen only when BuildCommandText runs.
 */
using System.Linq;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Oracle.Domain
{
    public class DeleteCommandBuilder : CommandBuilderBase, IDeleteCommandBuilder, IDatabaseCommand<int>
    {
        public DeleteCommandBuilder(IDatabaseGateway database, SchemaTable table)
            : base(database, table)
        {
        }

        protected override string BuildCommandText()
        {
            // With at least one filter, only rows matching the generated WHERE expression are
            // deleted. With no filters the table is truncated instead, so an empty filter list
            // empties the whole table.
            if (Filters.Any())
            {
                var whereExpression = GenerateWhereExpression(Filters);
                return "DELETE FROM " + TableName + " WHERE " + whereExpression;    
            }
            return "TRUNCATE TABLE " + TableName;
        }

        #region IDeleteCommandBuilder Members

        public IDeleteCommandBuilder Where(System.Collections.Generic.IEnumerable<FilterDescriptor> filters)
        {
            Filters.AddRange(filters);
            return this;
        }

        public IConditionBuilder Where(string name)
        {
            return new ConditionBuilder(this, name);
        }

        #endregion

        #region IDBCommand Members

        public int Execute()
        {
            return ExecuteNonQuery();
        }

        #endregion
    }
}
