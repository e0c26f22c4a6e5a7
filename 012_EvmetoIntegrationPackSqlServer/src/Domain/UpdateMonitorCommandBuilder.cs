/*
 * Builds an UPDATE that sets the supplied values on every row whose identity column is in the
 * Identities list, and adds one parameter per identity after the base parameters.
 */
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    using Data;

    class UpdateMonitorCommandBuilder : CommandTextBuilderBase, IUpdateMonitorCommandBuilder
    {
        /// <summary>
        /// Filled by callers through Identities before Build and AddParameters are called.
        /// </summary>
        private readonly List<object> _identities = new List<object>();

        public UpdateMonitorCommandBuilder(SchemaTable table)
            : base(table)
        {
        }

        public IList<object> Identities => _identities;

        public override string Build()
        {
            var setClause = GenerateSetClause();

            var identityCheck = Strings.EncloseInBrackets(IdentityColumn.ColumnName);
            // With three identities, the names for indexes 0, 1 and 2 are joined with commas
            // inside the IN list.
            var identityParams = string.Join(",", Enumerable.Range(0, _identities.Count).Select(Strings.GetParameterName));

            return "UPDATE " +
                  TableName +
                  " SET " +
                  setClause +
                  " WHERE " +
                  identityCheck +
                  " in (" +
                  identityParams +
                  ");";
        }

        /// <summary>
        /// The values, then one parameter per identity, numbered as Build numbers them.
        /// </summary>
        public override void AddParameters(IParameterCollection parameters)
        {
            base.AddParameters(parameters);
            for (var i = 0; i < _identities.Count; i++)
                parameters.AddParameter(new Microsoft.Data.SqlClient.SqlParameter(Strings.GetParameterName(i), _identities[i]));
        }

        private string GenerateSetClause()
        {
            // Only table columns that have a key in Values are set, in the table's column order.
            var assignments = Table.Columns.Where(column => Values.ContainsKey(column.ColumnName)).Select(GetAssignmentStatement);
            return string.Join(", ", assignments.ToArray());
        }
    }
}
