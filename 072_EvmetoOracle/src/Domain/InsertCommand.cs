/*
 * Builds a parameterized INSERT for one schema table from column values gathered through Values or
 * Set, then runs it. Execute returns the ExecuteScaler result when the inherited HasIdentityColumn
 * is true; otherwise it runs a non-query and returns DBNull.Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evmeto.Oracle.Mixins;

namespace Evmeto.Oracle.Domain
{
    /// <summary>
    ///     Represents an INSERT query.
    /// </summary>
    public class InsertCommand : CommandBuilderBase, IInsertCommandBuilder, IDatabaseCommand<object>
    {
        #region Constructor

        /// <exception cref="ArgumentNullException"><paramref name="database" /> is <see langword="null" />.</exception>
        public InsertCommand(IDatabaseGateway database, SchemaTable table)
            : base(database, table)
        {
        }

        #endregion

        /// <summary>
        /// Copies every dictionary entry into the inherited ParameterValues. Names are not checked
        /// against the schema until BuildCommandText.
        /// </summary>
        public IInsertCommandBuilder Values(IDictionary<string, object> values)
        {
            foreach (var item in values)
            {
                ParameterValues.Add(item.Key, item.Value);
            }

            return this;
        }

        public IValuesBuilder Set(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Name cannot be null or empty.");

            return new ValuesClauseBuilder(this, name);
        }

        #region ISQLCommand Members

        public object Execute()
        {
            // Callers must expect DBNull.Value rather than null when the table has no identity
            // column.
            if (HasIdentityColumn)
                return ExecuteScaler();

            ExecuteNonQuery();
            return DBNull.Value;
        }

        #endregion

        #region CommandBuilderBase Members

        protected override string BuildCommandText()
        {
            if (!ParameterValues.Any())
                throw new ArgumentException("You must assign a value to at least one column in the table");

            var names = new List<string>();
            var values = new List<string>();

            foreach (var item in ParameterValues)
            {
                // Keys for which GetColumn returns null are skipped, adding neither a column nor a
                // bind parameter. The quoted name is the schema's ColumnName, not the caller's
                // key.
                var column = GetColumn(item.Key);

                if (column == null)
                {
                    continue;
                }

                names.Add(column.ColumnName.EncloseInDoubleQuotes());

                var value = item.Value;
                // Create a generic parameter and store it for later usage
                var paramName = AddParameter(value);

                // Each value is bound by name, so entries for ID and NAME yield ("ID", "NAME") and
                // two colon-prefixed names returned by AddParameter, in the same order as the
                // column list.
                values.Add(":" + paramName);
            }

            var sb = new StringBuilder();
            var sNames = string.Join(", ", names);
            var sValues = string.Join(", ", values);
            var query = "INSERT INTO " + TableName + " (" + sNames + ") VALUES (" + sValues + ")";

            sb.AppendFormat(query);
            return sb.ToString();
        }

        #endregion
    }
}
