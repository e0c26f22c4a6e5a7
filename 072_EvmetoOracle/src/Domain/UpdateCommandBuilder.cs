/*
 * Builds and runs a parameterized UPDATE on one schema table. Assignments come from Set calls and
 * filters from Where calls; both are held in inherited collections until BuildCommandText turns
 * them into a SET list with bind parameters and an optional WHERE.
 */
using Evmeto.IntegrationModule.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evmeto.Oracle.Mixins;

namespace Evmeto.Oracle.Domain
{
    /// <summary>
    ///     Represents an UPDATE query.
    /// </summary>
    public class UpdateCommandBuilder : CommandBuilderBase, IUpdateCommandBuilder, IDatabaseCommand<int>
    {
        /// <exception cref="ArgumentNullException"><paramref name="database" /> is <see langword="null" />.</exception>
        public UpdateCommandBuilder(IDatabaseGateway database, SchemaTable table)
            : base(database, table)
        {
        }

        /// <summary>
        /// Entries are added to ParameterValues as given; names with no schema column are dropped
        /// only later, when the command text is built.
        /// </summary>
        public IUpdateCommandBuilder Set(IDictionary<string, object> values)
        {
            foreach (var item in values)
            {
                ParameterValues.Add(item.Key, item.Value);
            }

            return this;
        }

        public ISetBuilder Set(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Name cannot be null or empty.");

            return new ValuesClauseBuilder(this, name);
        }

        /// <summary>
        /// A null filter sequence is ignored, and filters from repeated calls accumulate.
        /// </summary>
        public IUpdateCommandBuilder Where(IEnumerable<FilterDescriptor> filters)
        {
            if (filters != null)
            {
                Filters.AddRange(filters);
            }

            return this;
        }

        public IConditionBuilder Where(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Name cannot be null or empty.");

            return new ConditionBuilder(this, name);
        }

        #region ISQLCommand Members

        public int Execute()
        {
            return ExecuteNonQuery();
        }

        #endregion

        #region CommandBuilderBase Members

        protected override string BuildCommandText()
        {
            // At least one assignment must have been recorded; this is checked before any
            // parameter is created.
            if (!ParameterValues.Any())
                throw new ArgumentException("You must assign a value to at least one column n the table");

            var valuesClause = new List<string>();

            foreach (var item in ParameterValues)
            {
                // Keys with no schema column are skipped. The SET text uses the schema's
                // ColumnName, double-quoted, followed by " = :" and the name AddParameter returns
                // for the value.
                var column = GetColumn(item.Key);

                if (column == null)
                {
                    continue;
                }

                var value = item.Value;
                var paramName = AddParameter(value);

                valuesClause.Add(column.ColumnName.EncloseInDoubleQuotes() + " = :" + paramName);
            }

            var sb = new StringBuilder();

            var strValues = string.Join(", ", valuesClause);

            var query = "UPDATE " + TableName + " SET " + strValues;


            sb.Append(query);
            // Without filters no WHERE is appended, so the update applies to every row of the
            // table.
            if (Filters.Any())
            {
                sb.Append(" WHERE ");
                sb.Append(GenerateWhereExpression(Filters));
            }
            return sb.ToString();
        }

        #endregion
    }
}
