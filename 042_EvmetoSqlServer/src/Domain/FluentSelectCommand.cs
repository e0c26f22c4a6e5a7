/*
 * Builds and runs a parameterised SELECT over every column of one table, with optional TOP,
 * AND-joined filters and a single ORDER BY column. The option and Where methods only record
 * settings and filters, returning the same instance for chaining. The SQL and its parameters are
 * produced when Execute builds the text. A nested helper lets a caller add a filter by column name
 * and then operator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Text;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.SqlServer.Domain
{
    internal class FluentSelectCommand : FluentCommandBase, IFluentSelectCommand, IDatabaseCommandBuilder
    {
        /// <summary>
        /// Null for these settings, or null or empty for _orderBy, leaves the matching clause out.
        /// </summary>
        private bool? _descending;
        private string _orderBy;
        private int? _top;

        public FluentSelectCommand(DatabaseSettings settings, SchemaTable table)
            : base(settings, table)
        {
        }

        public IFluentSelectCommand Descending(bool? value)
        {
            _descending = value;
            return this;
        }

        public IEnumerable<PSObject> Execute(int? commandTimeout = default)
        {
            return ExecuteQuery(commandTimeout);
        }

        public IFluentSelectCommand OrderBy(string value)
        {
            _orderBy = value;
            return this;
        }

        public IFluentSelectCommand Top(int? value)
        {
            _top = value;
            return this;
        }

        public IFluentSelectCommand Where(IEnumerable<PSObject> filterValues)
        {
            AddFilters(filterValues);
            return this;
        }

        public IFluentSelectCommand Where(IEnumerable<FilterDescriptor> filters)
        {
            foreach (var filter in filters)
            {
                Filters.Add(filter);
            }
            return this;
        }

        public IFluentWhere<IFluentSelectCommand> Where(string name)
        {
            return new FluentWhere(this, name);
        }

        protected override string BuildCommandText()
        {
            var command = new StringBuilder("SELECT");

            // A null or zero Top gives no TOP clause. For example, Top(5) gives "SELECT TOP 5
            // ...".
            if (_top.HasValue && _top.Value != 0)
            {
                command.AppendFormatInvariant($" TOP {_top.Value}");
            }

            // Every schema column is listed explicitly, each passed through EncloseInBrackets.
            string columnList = string.Join(",", ListColumnNames());
            command.AppendFormatInvariant($" {columnList} FROM {TableName}");

            if (Filters.Any())
            {
                string whereClause = GenerateWhereExpression();
                command.Append(" WHERE ");
                command.Append(whereClause);
            }

            // Without an order column the sort direction is ignored, since a direction can only
            // follow ORDER BY.
            if (string.IsNullOrEmpty(_orderBy))
            {
                return command.ToString();
            }

            command.AppendFormatInvariant($" ORDER BY {StringEx.ToQualifiedName(_orderBy)}");

            // A null direction leaves SQL Server's default ascending order. True appends DESC and
            // false appends ASC, so OrderBy("Name").Descending(true) ends with ORDER BY followed
            // by the qualified name and DESC.
            if (!_descending.HasValue)
            {
                return command.ToString();
            }

            command.Append(" ");
            command.Append(_descending.Value ? "DESC" : "ASC");

            return command.ToString();
        }

        /// <summary>
        /// Stores the column name and, when an operator method is called, adds a FilterDescriptor
        /// to the owning command and returns that command so chaining continues. Only EqualTo and
        /// DoesNotContain are offered here, and the column name is checked only when the text is
        /// built.
        /// </summary>
        private class FluentWhere : IFluentWhere<FluentSelectCommand>
        {
            private readonly FluentSelectCommand _command;
            private readonly string _name;

            public FluentWhere(FluentSelectCommand command, string name)
            {
                _command = command;
                _name = name;
            }

            public FluentSelectCommand EqualTo(object value)
            {
                return AddFilter(FilterOperator.EqualTo, value);
            }

            public FluentSelectCommand DoesNotContain(object value)
            {
                return AddFilter(FilterOperator.DoesNotContain, value);
            }

            private FluentSelectCommand AddFilter(FilterOperator @operator, object value)
            {
                var fd = new FilterDescriptor(_name, @operator, value);
                _command.Filters.Add(fd);
                return _command;
            }
        }
    }
}
