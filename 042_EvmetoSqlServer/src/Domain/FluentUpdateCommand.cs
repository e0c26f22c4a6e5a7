/*
 * Collects new column values and filters for one table and builds a parameterised UPDATE, with
 * Execute returning the affected-row count. Values come in through Set by name or by hashtable.
 * Filters come in through three Where overloads that append to the shared filter list. SET
 * parameters are registered before WHERE parameters, so SET values take the lower @P numbers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Text;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.SqlServer.Domain
{
    public class FluentUpdateCommand : FluentCommandBase, IFluentUpdateCommand, IDatabaseCommandBuilder
    {
        public FluentUpdateCommand(DatabaseSettings settings, SchemaTable table)
            : base(settings, table)
        {
        }

        public int Execute(int? commandTimeout = default)
        {
            return ExecuteNonQuery(commandTimeout);
        }

        /// <summary>
        /// Each key is routed through Set(string), so an empty key throws ArgumentException.
        /// </summary>
        public IFluentUpdateCommand Set(Hashtable values)
        {
            foreach (string key in values.Keys)
            {
                Set(key).To(values[key]);
            }

            return this;
        }

        public IFluentSet<IFluentUpdateCommand> Set(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new System.ArgumentException("Name cannot be null or empty.");
            }

            return new FluentSet<IFluentUpdateCommand>(this, name);
        }

        public IFluentUpdateCommand Where(IEnumerable<PSObject> filterValues)
        {
            AddFilters(filterValues);
            return this;
        }

        /// <summary>
        /// The params form allows Where(f1, f2). Descriptors are appended in order and checked
        /// against the schema only at build time.
        /// </summary>
        public IFluentUpdateCommand Where(params FilterDescriptor[] filters)
        {
            foreach (var filter in filters)
            {
                Filters.Add(filter);
            }

            return this;
        }

        public IFluentUpdateCommand Where(IEnumerable<FilterDescriptor> filters)
        {
            // A null sequence counts as no filters, and the command is returned unchanged.
            if (filters == null)
            {
                return this;
            }

            foreach (var filter in filters)
            {
                Filters.Add(filter);
            }

            return this;
        }

        protected override string BuildCommandText()
        {
            if (ParameterValues.Count == 0)
            {
                throw ExceptionFactory.EmptyValuesException();
            }

            var command = new StringBuilder("UPDATE ")
                            .Append(TableName);

            // On a first build with two stored values and one comparison filter, the SET clause
            // uses @P0 and @P1 and the filter uses @P2.
            string setClause = string.Join(
                                        ", ",
                                        ParameterValues.Select(x =>
                                        {
                                            var columnInfo = GetColumn(x.Key);
                                            string parameterName = AddInputParameter(columnInfo, x.Value);

                                            return StringEx.ToQualifiedName(x.Key) + " = " + parameterName;
                                        }));

            command.Append(" SET ")
                    .Append(setClause);

            // Without filters, the SET applies to every row of the table.
            if (Filters.Any())
            {
                command.Append(" WHERE ")
                        .Append(GenerateWhereExpression());
            }

            return command.ToString();
        }
    }
}
