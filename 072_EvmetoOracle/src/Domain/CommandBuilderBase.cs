using Evmeto.IntegrationModule.Common;
using Evmeto.Oracle.Mixins;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.Oracle.Domain
{
    /// <summary>
    /// An abstract base class for SQL command builders
    /// </summary>
    public abstract class CommandBuilderBase
    {
        /// <summary>
        /// Describes the target table; column lookups and filter parsing depend on it.
        /// </summary>
        private readonly SchemaTable _schemaTable;

        /// <summary>
        /// Created only when ParameterValues is first read.
        /// </summary>
        private readonly Lazy<Dictionary<string, object>> _values =
            new Lazy<Dictionary<string, object>>(() => new Dictionary<string, object>());

        /// <summary>
        /// Holds the bound values by generated name; AddParametersTo copies every entry to the
        /// command.
        /// </summary>
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        /// <summary>
        /// Reset at each Build, so each added parameter gets a new name within one command.
        /// </summary>
        private int _parameterIndex = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandBuilderBase" /> class.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="schemaTable">The schema column.</param>
        protected CommandBuilderBase(IDatabaseGateway database, SchemaTable schemaTable)
        {
            this.Database = database ?? throw new ArgumentNullException("database");
            _schemaTable = schemaTable ?? throw new ArgumentNullException("schemaTable");

            // The table name is made safe once here and reused in every generated command.
            this.TableName = Strings.GetSafeTableName(_schemaTable.TableName);
            this.Filters = new List<FilterDescriptor>();
        }

        /// <summary>
        /// Builds the text of the command.
        /// </summary>
        /// <returns>The command text</returns>
        protected abstract string BuildCommandText();

        /// <summary>
        /// Gets the database.
        /// </summary>
        /// <value>
        /// The database.
        /// </value>
        public IDatabaseGateway Database { get; }

        /// <summary>
        /// Gets the name of the table.
        /// </summary>
        /// <value>
        /// The name of the table.
        /// </value>
        protected string TableName { get; }

        /// <summary>
        /// Gets or sets the command timeout.
        /// </summary>
        /// <value>
        /// The command timeout.
        /// </value>
        public int CommandTimeout { get; set; }

        
        /// <summary>
        /// Gets the filters.
        /// </summary>
        /// <value>
        /// The filters.
        /// </value>
        public List<FilterDescriptor> Filters { get; }
        
        /// <summary>
        /// Gets the parameter values.
        /// </summary>
        /// <value>
        /// The parameter values.
        /// </value>
        public Dictionary<string, object> ParameterValues
        {
            get { return _values.Value; }
        }

        /// <summary>
        /// Gets the command text.
        /// </summary>
        /// <value>
        /// The command text.
        /// </value>
        public string CommandText
        {
            // Builds the text again on each read; the parameters a read adds are cleared again
            // at Build, which builds the text once more.
            get { return BuildCommandText(); }
        }

        /// <summary>
        /// Determines whether the table has an identity column
        /// </summary>
        public bool HasIdentityColumn
        {
            get { return _schemaTable.HasIdentityColumn; }
        }

        /// <summary>
        /// Builds the command for execution on the specified OracleConnection
        /// </summary>
        /// <param name="connection">An OracleConnection</param>
        public OracleCommand Build(OracleConnection connection)
        {
            var command = connection.CreateCommand();

            // Binding by name is needed because the generated text refers to :P0, :P1 and so on;
            // binding by position would ignore those names.
            command.BindByName = true;
            command.CommandTimeout = this.CommandTimeout;
            // The text must be built before the parameters are added, because building the filter
            // expressions is what fills the parameter list.
            _parameters.Clear();
            _parameterIndex = 0;
            command.CommandText = BuildCommandText();
            AddParametersTo(command);

            return command;
        }

        /// <summary>
        /// Adds the filters.
        /// </summary>
        /// <param name="customFilters">A collection of PowerShell objects that describe filters and values</param>
        protected void AddFilters(IEnumerable<PSObject> customFilters)
        {
            var descriptors = new OracleFilterDescriptorParser(_schemaTable).ParseFilters(customFilters);
            this.Filters.AddRange(descriptors);
        }

        protected IEnumerable<string> GenerateColumnsExpression()
        {
            // Each column name is quoted so that mixed case names keep their case in the query.
            return _schemaTable.Columns.Values.Select(column => column.ColumnName.EncloseInDoubleQuotes());
        }

        protected object ConvertParameterValue(object value, ColumnInfo columnInfo)
        {
            try
            {
                // Throws for values that cannot be converted to the column's data type; the
                // message below names the value and the column.
                return Convert.ChangeType(value, columnInfo.DataType);
            }
            catch(Exception ex)
            {
                throw new InvalidParameterValueException(string.Format("The value '{0}' is not valid for column '{1}. {2}", value, columnInfo.ColumnName, ex.Message));
            }
        }

        

        /// <summary>
        /// Generates a WHERE expression from the collection of filters.
        /// </summary>
        /// <param name="filters">The filters.</param>
        protected string GenerateWhereExpression(ICollection<FilterDescriptor> filters)
        {
            // Filters are joined only by AND. An empty collection gives an empty string, so
            // callers must not write WHERE when there are no filters.
            return string.Join(" AND ", filters.Select(GenerateFilterExpression));
        }

        /// <summary>
        /// Determines whether an ESCAPE keyword and character are required
        /// </summary>
        /// <param name="filters">The filter.</param>
        private static bool IsEscapeCharRequired(ICollection<FilterDescriptor> filters)
        {
            return filters.Any(x => x.Operator.IsEscapeCharRequired());
        }

        /// <summary>
        /// Generates a filter expression.
        /// </summary>
        /// <param name="filterDescriptor">The filter.</param>
        private string GenerateFilterExpression(FilterDescriptor filterDescriptor)
        {
            // Quoting keeps case sensitive column names from being upper-cased by the database.
            var id = filterDescriptor.Name.EncloseInDoubleQuotes();
            var value = filterDescriptor.Value;

            switch (filterDescriptor.Operator)
            {
                case FilterOperator.EqualTo:
                    return EqualTo(id, value);

                case FilterOperator.NotEqualTo:
                    return DoesNotEqual(id, value);

                case FilterOperator.LessThan:
                    return LessThan(id, value);

                case FilterOperator.LessThanOrEqualTo:
                    return LessThanOrEqualTo(id, value);

                case FilterOperator.GreaterThan:
                    return GreaterThan(id, value);

                case FilterOperator.GreaterThanOrEqualTo:
                    return GreaterThanOrEqualTo(id, value);

                case FilterOperator.Matches:
                case FilterOperator.Like:
                    return Matches(id, value);

                case FilterOperator.DoesNotMatch:
                case FilterOperator.NotLike:
                    return DoesNotMatch(id, value);

                case FilterOperator.StartsWith:
                    return StartsWith(id, value);

                case FilterOperator.EndsWith:
                    return EndsWith(id, value);

                case FilterOperator.Contains:
                    return Contains(id, value);

                case FilterOperator.DoesNotContain:
                    return DoesNotContain(id, value);

            }

            // Any operator without a case above throws here.
            throw new ArgumentOutOfRangeException("Operator");
        }

        private string EqualTo(string id, object value)
        {
            // A null comparison uses IS NULL, because "= NULL" never matches a row.
            if (value == DBNull.Value)
            {
                return id + " IS NULL";
            }

            string parameterName = AddParameter(value);
            return id + " = :" + parameterName;
        }

        private string DoesNotEqual(string id, object value)
        {
            if (value == DBNull.Value)
            {
                return id + " IS NOT NULL";
            }

            string parameterName = AddParameter(value);
            return id + " <> :" + parameterName;
        }

        private string GreaterThan(string id, object value)
        {
            string parameterName = AddParameter(value);
            return id + " > :" + parameterName;
        }

        private string GreaterThanOrEqualTo(string id, object value)
        {
            string parameterName = AddParameter(value);
            return id + " >= :" + parameterName;
        }

        private string LessThan(string id, object value)
        {
            string parameterName = AddParameter(value);
            return id + " < :" + parameterName;
        }

        private string LessThanOrEqualTo(string id, object value)
        {
            string parameterName = AddParameter(value);
            return id + " <= :" + parameterName;
        }

        private string Contains(string id, object value)
        {
            var sourceValue = value.ToString();
            // The ESCAPE clause is added only when the value holds a wildcard or backslash; the
            // text and the escaped value must agree.
            bool escape = sourceValue.IsEscapeRequired();
            var filterValue = escape ? sourceValue.EscapeWildcards() : sourceValue;
            // For example "50%" becomes the parameter "%50\%%" with ESCAPE '\', so the percent
            // sign is matched literally.
            string parameterName = AddParameter("%" + filterValue + "%");
            string result = id + " LIKE :" + parameterName;
            return escape ? result + " ESCAPE '\\'" : result;
        }

        private string DoesNotContain(string id, object value)
        {
            var sourceValue = value.ToString();
            bool escape = sourceValue.IsEscapeRequired();
            var filterValue = escape ? sourceValue.EscapeWildcards() : sourceValue;

            string parameterName = AddParameter("%" + filterValue + "%");
            string result = id + " NOT LIKE :" + parameterName;

            return escape ? result + " ESCAPE '\\'" : result;
        }

        private string StartsWith(string id, object value)
        {
            var sourceValue = value.ToString();
            bool escape = sourceValue.IsEscapeRequired();
            var filterValue = escape ? sourceValue.EscapeWildcards() : sourceValue;

            // Only a trailing wildcard is added, so "ab_" becomes "ab\_%" and matches values that
            // start with the literal text.
            string parameterName = AddParameter(filterValue + "%");
            string result = id + " LIKE :" + parameterName;
            return escape ? result + " ESCAPE '\\'" : result;
        }

        private string EndsWith(string id, object value)
        {
            var sourceValue = value.ToString();
            bool escape = sourceValue.IsEscapeRequired();
            var filterValue = escape ? sourceValue.EscapeWildcards() : sourceValue;

            string parameterName = AddParameter("%" + filterValue);
            string result = id + " LIKE :" + parameterName;
            return escape ? result + " ESCAPE '\\'" : result;
        }

        private string Matches(string id, object value)
        {
            // The value is passed through as given, so its wildcards stay active and no ESCAPE
            // clause is added.
            string parameterName = AddParameter(value);
            string result = id + " LIKE :" + parameterName;
            return result;
        }

        private string DoesNotMatch(string id, object value)
        {
            string parameterName = AddParameter(value);
            string result = id + " NOT LIKE :" + parameterName;
            return result;
        }

        /// <summary>
        /// Adds a parameter for use in the current command.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The name of the parameter</returns>
        protected string AddParameter(object value)
        {
            // Names run P0, P1, P2 and so on, which keeps them unique within one command.
            var key = string.Format("P{0}", _parameterIndex);
            _parameterIndex++;

            _parameters[key] = value;

            return key;
        }

        private void AddParametersTo(OracleCommand command)
        {
            foreach (var kvp in _parameters)
            {
                command.AddInputParameter(kvp.Key, kvp.Value);
            }
        }

        protected ColumnInfo GetColumn(string columnName)
        {
            ColumnInfo column;
            if (_schemaTable.Columns.TryGetValue(columnName,out column))
            {
                return column;
            }

            throw ExceptionFactory.InvalidColumnException(TableName, columnName);
        }

        protected IEnumerable<PSObject> ExecuteQuery()
        {
            using (OracleConnection connection = this.Database.CreateConnection())
            {
                using (OracleCommand command = this.Build(connection))
                {
                    // -1 makes LONG and LONG RAW columns fetch their whole value instead of a
                    // truncated prefix.
                    command.InitialLONGFetchSize = -1;
                    using (OracleDataReader reader = command.ExecuteReader())
                    {
                        // The rows are read from the reader here, before the reader, command and
                        // connection are disposed by the using blocks.
                        return reader.ReadObjects();
                    }
                }
            }
        }

        /// <summary>
        /// Executes the scalar statement
        /// </summary>
        /// <returns>The result if the statement</returns>
        protected object ExecuteScaler()
        {
            using (OracleConnection connection = this.Database.CreateConnection())
            {
                using (OracleCommand command = this.Build(connection))
                {
                    return command.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Executes the NonQuery statement
        /// </summary>
        protected int ExecuteNonQuery()
        {
            using (OracleConnection connection = this.Database.CreateConnection())
            {
                using (OracleCommand command = this.Build(connection))
                {
                    return command.ExecuteNonQuery();
                }
            }
        }
    }

}
