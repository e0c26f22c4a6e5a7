/*
 * Shared core of the insert, update, delete and select builders. It holds the target table's
 * schema, the column values to write and the filter list, turns them into SQL text with numbered
 * parameters, and runs that text through a new DatabaseCommand. Subclasses supply
 * BuildCommandText. The execute helpers call it right before running, and the filter and input
 * helpers it uses append each bound value to _commandParameters as @P0, @P1 and so on, so the text
 * and the parameter list come from the same pass. Values are converted and null-checked against
 * their column when stored, and unknown column names fail through GetColumn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.SqlServer.Domain
{
    public abstract class FluentCommandBase
    {
        /// <summary>
        /// A single converter is shared by all commands. It turns a value into the column's
        /// declared data type before it is stored.
        /// </summary>
        private static readonly IValueConverter ValueConverter = new SqlValueConverter();
        /// <summary>
        /// Maps column name to converted value. A second SetParameterValue for the same column
        /// replaces the first.
        /// </summary>
        private readonly Dictionary<string, object> _parameterValues = new Dictionary<string, object>();
        private readonly List<FilterDescriptor> _filterDescriptors = new List<FilterDescriptor>();
        /// <summary>
        /// Filled as a side effect of building the command text, not when filters or values are
        /// added. The execute helpers pass it along with the text they have just built.
        /// </summary>
        private readonly List<ParameterValue> _commandParameters = new List<ParameterValue>();
        private readonly DatabaseSettings _settings;
        /// <summary>
        /// Next free parameter number. It only increases, so parameter names stay unique within one
        /// command instance.
        /// </summary>
        private int _parameterIndex;

        protected FluentCommandBase(DatabaseSettings settings, SchemaTable table)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            SchemaTable = table ?? throw new ArgumentNullException(nameof(table));
        }

        protected bool AlwaysEncrypted => _settings.AlwaysEncrypted;

        protected bool HasIdentityColumn => SchemaTable.HasIdentityColumn;

        protected string TableName => Strings.GetSafeTableName(SchemaTable.QualifiedTableName);

        /// <summary>
        /// Reading this runs BuildCommandText, which registers parameters whenever the text has
        /// filter or value placeholders.
        /// </summary>
        public string CommandText => BuildCommandText();

        public int? CommandTimeout { get; set; }

        public IList<FilterDescriptor> Filters => _filterDescriptors;

        public SchemaTable SchemaTable { get; }

        public IReadOnlyDictionary<string, object> ParameterValues => _parameterValues;

        protected abstract string BuildCommandText();

        /// <summary>
        /// Descriptors are parsed against this command's schema table and appended after any
        /// filters already present.
        /// </summary>
        public void AddFilters(IEnumerable<PSObject> customFilters)
        {
            var fdp = new SqlFilterDescriptorParser(SchemaTable);
            var filters = fdp.ParseFilters(customFilters);
            _filterDescriptors.AddRange(filters);
        }

        /// <summary>
        /// A value that converts to DBNull for a column that disallows nulls throws before anything
        /// is stored. Any earlier value for that column stays in place.
        /// </summary>
        public void SetParameterValue(string columnName, object value)
        {
            var columnInfo = GetColumn(columnName);

            var convertedValue = ValueConverter.Convert(value, columnInfo.DataType);

            if (convertedValue == DBNull.Value && !columnInfo.IsNullAllowed)
            {
                throw ExceptionFactory.NullValueNotAllowedException(TableName, columnName);
            }

            _parameterValues[columnName] = convertedValue;
        }

        protected IEnumerable<string> ListColumnNames()
        {
            return SchemaTable.Columns.Values.Select(column => Strings.EncloseInBrackets(column.ColumnName));
        }

        /// <summary>
        /// Filters are joined only with AND, in list order. With no filters the result is an empty
        /// string, so callers check Filters before adding a WHERE.
        /// </summary>
        protected string GenerateWhereExpression()
        {
            return string.Join(" AND ", Filters.Select(GenerateFilterExpression));
        }

        /// <summary>
        /// The mapping of rows to PSObject is deferred and runs as the caller enumerates the
        /// result.
        /// </summary>
        protected IEnumerable<PSObject> ExecuteQuery(int? commandTimeout = default)
        {
            var commandText = BuildCommandText();

            var sqlCommand = new DatabaseCommand(_settings);
            var queryResult = sqlCommand.ExecuteQuery(commandText, commandTimeout, _commandParameters);
            return queryResult.Select(x => x.ToPsObject());
        }

        /// <summary>
        /// Like ExecuteQuery, this builds the text immediately before running so that
        /// _commandParameters contains the parameters that text refers to.
        /// </summary>
        protected object ExecuteScaler(int? commandTimeout = default)
        {
            var commandText = BuildCommandText();

            var sqlCommand = new DatabaseCommand(_settings);
            return sqlCommand.ExecuteScaler(commandText, commandTimeout, _commandParameters);
        }

        protected int ExecuteNonQuery(int? commandTimeout = default)
        {
            var commandText = BuildCommandText();

            var sqlCommand = new DatabaseCommand(_settings);
            return sqlCommand.ExecuteNonQuery(commandText, commandTimeout, _commandParameters);
        }

        /// <summary>
        /// Looks the name up as a key of SchemaTable.Columns. A miss throws InvalidColumnException
        /// naming the table and the column.
        /// </summary>
        public ColumnInfo GetColumn(string columnName)
        {
            if (SchemaTable.Columns.TryGetValue(columnName, out var columnInfo))
            {
                return columnInfo;
            }

            throw ExceptionFactory.InvalidColumnException(TableName, columnName);
        }

        /// <summary>
        /// Turns one descriptor into a SQL condition. Any operator outside the twelve handled
        /// values throws ArgumentOutOfRangeException.
        /// </summary>
        private string GenerateFilterExpression(FilterDescriptor filterDescriptor)
        {
            var columnInfo = GetColumn(filterDescriptor.Name);
            var value = filterDescriptor.Value;

            switch (filterDescriptor.Operator)
            {
                case FilterOperator.EqualTo:
                    return EqualTo(columnInfo, value);
                case FilterOperator.NotEqualTo:
                    return DoesNotEqual(columnInfo, value);
                case FilterOperator.LessThan:
                    return LessThan(columnInfo, value);
                case FilterOperator.LessThanOrEqualTo:
                    return LessThanOrEqualTo(columnInfo, value);
                case FilterOperator.GreaterThan:
                    return GreaterThan(columnInfo, value);
                case FilterOperator.GreaterThanOrEqualTo:
                    return GreaterThanOrEqualTo(columnInfo, value);
                case FilterOperator.Matches:
                    return Matches(columnInfo, value);
                case FilterOperator.DoesNotMatch:
                    return DoesNotMatch(columnInfo, value);
                case FilterOperator.StartsWith:
                    return StartsWith(columnInfo, value);
                case FilterOperator.EndsWith:
                    return EndsWith(columnInfo, value);
                case FilterOperator.Contains:
                    return Contains(columnInfo, value);
                case FilterOperator.DoesNotContain:
                    return DoesNotContain(columnInfo, value);
                default:
                    throw new ArgumentOutOfRangeException(nameof(FilterDescriptor.Operator));
            }
        }

        /// <summary>
        /// DBNull becomes IS NULL and binds no parameter, because a comparison with NULL using = is
        /// never true in SQL. Any other value is bound as the next numbered parameter.
        /// </summary>
        private string EqualTo(ColumnInfo columnInfo, object value)
        {
            var enclosedColumnName = Strings.EncloseInBrackets(columnInfo.ColumnName);

            if (value == DBNull.Value)
            {
                return $"{enclosedColumnName} IS NULL";
            }

            var paramValue = AddFilterParameter(columnInfo, value);
            return $"{enclosedColumnName} = {paramValue}";
        }

        /// <summary>
        /// Mirror of EqualTo: DBNull becomes IS NOT NULL, and any other value is compared with
        /// &lt;&gt;.
        /// </summary>
        private string DoesNotEqual(ColumnInfo columnInfo, object value)
        {
            var enclosedColumnName = Strings.EncloseInBrackets(columnInfo.ColumnName);

            if (value == DBNull.Value)
            {
                return $"{enclosedColumnName} IS NOT NULL";
            }

            var paramValue = AddFilterParameter(columnInfo, value);
            return $"{enclosedColumnName} <> {paramValue}";
        }

        /// <summary>
        /// Ordering comparisons bind the value directly as a parameter of the column's provider
        /// type.
        /// </summary>
        private string GreaterThan(ColumnInfo columnInfo, object value)
        {
            var paramValue = AddFilterParameter(columnInfo, value);
            return $"{Strings.EncloseInBrackets(columnInfo.ColumnName)} > {paramValue}";
        }

        private string GreaterThanOrEqualTo(ColumnInfo columnInfo, object value)
        {
            var paramValue = AddFilterParameter(columnInfo, value);
            return $"{Strings.EncloseInBrackets(columnInfo.ColumnName)} >= {paramValue}";
        }

        private string LessThan(ColumnInfo columnInfo, object value)
        {
            var paramValue = AddFilterParameter(columnInfo, value);
            return $"{Strings.EncloseInBrackets(columnInfo.ColumnName)} < {paramValue}";
        }

        private string LessThanOrEqualTo(ColumnInfo columnInfo, object value)
        {
            var paramValue = AddFilterParameter(columnInfo, value);
            return $"{Strings.EncloseInBrackets(columnInfo.ColumnName)} <= {paramValue}";
        }

        /// <summary>
        /// Wildcards in the text are escaped and the result is wrapped in %, so the caller's text
        /// is matched literally anywhere in the column. For example, x becomes %x% with x escaped.
        /// </summary>
        private string Contains(ColumnInfo columnInfo, object value)
        {
            var processedValue = $"%{StringEx.EscapeWildcards(value.ToString())}%";
            var paramValue = AddFilterParameter(columnInfo, processedValue);

            return $"{Strings.EncloseInBrackets(columnInfo.ColumnName)} LIKE {paramValue}";
        }

        private string DoesNotContain(ColumnInfo columnInfo, object value)
        {
            var processedValue = $"%{StringEx.EscapeWildcards(value.ToString())}%";
            var paramValue = AddFilterParameter(columnInfo, processedValue);

            return $"{Strings.EncloseInBrackets(columnInfo.ColumnName)} NOT LIKE {paramValue}";
        }

        /// <summary>
        /// StartsWith adds % only after the escaped text, and EndsWith adds it only before,
        /// anchoring the match at one end.
        /// </summary>
        private string StartsWith(ColumnInfo columnInfo, object value)
        {
            var processedValue = $"{StringEx.EscapeWildcards(value.ToString())}%";
            var paramValue = AddFilterParameter(columnInfo, processedValue);
            return $"{Strings.EncloseInBrackets(columnInfo.ColumnName)} LIKE {paramValue}";
        }

        private string EndsWith(ColumnInfo columnInfo, object value)
        {
            var processedValue = $"%{StringEx.EscapeWildcards(value.ToString())}";
            var paramValue = AddFilterParameter(columnInfo, processedValue);
            return $"{Strings.EncloseInBrackets(columnInfo.ColumnName)} LIKE {paramValue}";
        }

        /// <summary>
        /// Matches passes the value unescaped, so any wildcards the caller writes act as a LIKE
        /// pattern.
        /// </summary>
        private string Matches(ColumnInfo columnInfo, object value)
        {
            var paramValue = AddFilterParameter(columnInfo, value);
            return $"{Strings.EncloseInBrackets(columnInfo.ColumnName)} LIKE {paramValue}";
        }

        private string DoesNotMatch(ColumnInfo columnInfo, object value)
        {
            var paramValue = AddFilterParameter(columnInfo, value);
            return $"{Strings.EncloseInBrackets(columnInfo.ColumnName)} NOT LIKE {paramValue}";
        }

        /// <summary>
        /// Size, precision and scale are copied only for encrypted columns. Otherwise just the
        /// name, provider type and value are set. The ParameterValue itself is returned and
        /// interpolated into the SQL through its string form.
        /// </summary>
        protected ParameterValue AddFilterParameter(ColumnInfo columnInfo, object value)
        {
            var command = new ParameterValue($"@P{_parameterIndex}", columnInfo.ProviderType)
            {
                Value = value
            };

            if (columnInfo.EncryptionType.HasValue)
            {
                command.Size = columnInfo.Size;
                command.NumericPrecision = columnInfo.NumericPrecision;
                command.NumericScale = columnInfo.NumericScale;
            }

            _commandParameters.Add(command);
            _parameterIndex++;
            return command;
        }

        protected string AddInputParameter(ColumnInfo columnInfo, object value)
        {
            var parameterName = $"@P{_parameterIndex}";
            var command = new ParameterValue(parameterName, columnInfo.ProviderType)
            {
                Value = value,
                Size = columnInfo.Size,
                NumericPrecision = columnInfo.NumericPrecision,
                NumericScale = columnInfo.NumericScale,
            };

            _commandParameters.Add(command);
            _parameterIndex++;
            return parameterName;
        }
    }
}
