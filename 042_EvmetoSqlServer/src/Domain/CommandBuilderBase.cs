/*
 * Holds one table's schema, checks column names against it, collects filters and column values,
 * and turns them into bracketed SQL fragments bound to numbered parameters. Callers add filters
 * with AddFilters and values with SetParameterValue. A subclass's BuildCommandText runs on every
 * read of CommandText and calls GenerateWhereExpression or AddInputParameter, which append
 * ParameterValue entries to CommandParameters and advance a shared counter. CommandParameters is
 * therefore filled while the text is built, so CommandText has to be read before CommandParameters
 * is used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.SqlServer.Domain
{
    public abstract class CommandBuilderBase
    {
        /// <summary>
        /// One converter instance is shared by every builder; it coerces incoming values to the
        /// column's CLR type, and SetParameterValue treats a DBNull result as a null value.
        /// </summary>
        private static readonly IValueConverter ValueConverter = new SqlValueConverter();
        /// <summary>
        /// Filters exposes this same list, so entries added through it or through AddFilters all
        /// end up joined with AND in the WHERE clause.
        /// </summary>
        private readonly List<FilterDescriptor> _filterDescriptors = new List<FilterDescriptor>();
        /// <summary>
        /// Column values keyed by column name; setting the same column again replaces the earlier
        /// value.
        /// </summary>
        private readonly Dictionary<string, object> _parameterValues = new Dictionary<string, object>();
        private int _parameterIndex;

        protected CommandBuilderBase( SchemaTable table )
        {
            SchemaTable = table ?? throw new ArgumentNullException( nameof(table) );
        }

        public List<ParameterValue> CommandParameters { get; } = new List<ParameterValue>();

        /// <summary>
        /// Rebuilt by the subclass on every read, and each build adds parameters to
        /// CommandParameters.
        /// </summary>
        public string CommandText => BuildCommandText();
        public int? CommandTimeout { get; set; }

        public IList<FilterDescriptor> Filters => _filterDescriptors;

        protected bool HasIdentityColumn => SchemaTable.HasIdentityColumn;

        protected IReadOnlyDictionary<string, object> ParameterValues => _parameterValues;

        public SchemaTable SchemaTable { get; }

        protected string TableName => SchemaTable.QualifiedTableName.GetSafeTableName();

        protected abstract string BuildCommandText();

        /// <summary>
        /// Parses the PowerShell filter objects against this table's schema and appends the
        /// resulting descriptors, so repeated calls add to the existing filters rather than replace
        /// them.
        /// </summary>
        public void AddFilters( IEnumerable<PSObject> customFilters )
        {
            var parser = new SqlFilterDescriptorParser( SchemaTable );
            var descriptors = parser.ParseFilters( customFilters );
            _filterDescriptors.AddRange( descriptors );
        }

        /// <summary>
        /// Unknown column names throw the module's invalid-column exception instead of returning
        /// null, so every filter and value is checked against the schema.
        /// </summary>
        public ColumnInfo GetColumn( string columnName )
        {
            if ( !SchemaTable.Columns.TryGetValue( columnName, out var columnInfo ) )
            {
                throw ExceptionFactory.InvalidColumnException( TableName, columnName );
            }

            return columnInfo;
        }

        /// <summary>
        /// Coerces the value to the column's data type before storing it; a value that converts to
        /// DBNull is rejected for columns that do not allow NULL, so that error surfaces here
        /// rather than at execution.
        /// </summary>
        public void SetParameterValue( string columnName, object value )
        {
            var columnInfo = GetColumn( columnName );
            var coerced = ValueConverter.Convert( value, columnInfo.DataType );

            if ( coerced == DBNull.Value && !columnInfo.IsNullAllowed )
            {
                throw ExceptionFactory.NullValueNotAllowedException( TableName, columnName );
            }

            _parameterValues[columnName] = coerced;
        }

        /// <summary>
        /// Names the parameter from the counter; Size, precision and scale are copied only for
        /// encrypted columns (EncryptionType set), otherwise the parameter carries just name,
        /// provider type and value.
        /// </summary>
        protected ParameterValue AddFilterParameter( ColumnInfo columnInfo, object value )
        {
            var parameter = new ParameterValue( $"@P{_parameterIndex}", columnInfo.ProviderType ) { Value = value };

            if ( columnInfo.EncryptionType != null )
            {
                parameter.Size = columnInfo.Size;
                parameter.NumericPrecision = columnInfo.NumericPrecision;
                parameter.NumericScale = columnInfo.NumericScale;
            }

            CommandParameters.Add( parameter );

            _parameterIndex++;

            return parameter;
        }

        /// <summary>
        /// Unlike AddFilterParameter, always copies Size, precision and scale, and returns the
        /// parameter name for use in a VALUES list.
        /// </summary>
        protected string AddInputParameter( ColumnInfo columnInfo, object value )
        {
            var parameterName = $"@P{_parameterIndex}";

            var parameter = new ParameterValue(parameterName, columnInfo.ProviderType)
            {
                Value = value,
                Size = columnInfo.Size,
                NumericPrecision = columnInfo.NumericPrecision,
                NumericScale = columnInfo.NumericScale
            };

            CommandParameters.Add( parameter );

            _parameterIndex++;
            return parameterName;
        }

        /// <summary>
        /// The Select is lazy, so parameters are created while string.Join enumerates, in filter
        /// order; with no filters the result is an empty string.
        /// </summary>
        protected string GenerateWhereExpression()
        {
            var expressions = Filters.Select( GenerateFilterExpression );
            return string.Join( " AND ", expressions );
        }

        protected IEnumerable<string> ListColumnNames()
        {
            return SchemaTable.Columns.Values.Select( column => column.ColumnName.EncloseInBrackets() );
        }

        /// <summary>
        /// Escapes the wildcards in the text and wraps it in %, so "abc" becomes the pattern
        /// "%abc%" and matches as a substring.
        /// </summary>
        private string Contains( ColumnInfo columnInfo, object value )
        {
            var wildcardValue = "%" + value.ToString().EscapeWildcards() + "%";
            var parameter = AddFilterParameter( columnInfo, wildcardValue );

            return $"{columnInfo.ColumnName.EncloseInBrackets()} LIKE {parameter}";
        }

        private string DoesNotContain( ColumnInfo columnInfo, object value )
        {
            var wildcardValue = "%" + value.ToString().EscapeWildcards() + "%";
            var parameter = AddFilterParameter( columnInfo, wildcardValue );

            return $"{columnInfo.ColumnName.EncloseInBrackets()} NOT LIKE {parameter}";
        }

        /// <summary>
        /// A DBNull value becomes IS NOT NULL with no parameter, because comparing to NULL with
        /// &lt;&gt; matches no rows.
        /// </summary>
        private string DoesNotEqual( ColumnInfo columnInfo, object value )
        {
            var columnName = columnInfo.ColumnName.EncloseInBrackets();

            if ( value == DBNull.Value )
            {
                return $"{columnName} IS NOT NULL";
            }
            var parameter = AddFilterParameter( columnInfo, value );
            return $"{columnName} <> {parameter}";
        }

        /// <summary>
        /// The value is used as the LIKE pattern without escaping, so its own % and _ act as
        /// wildcards, unlike Contains and the other text helpers.
        /// </summary>
        private string DoesNotMatch( ColumnInfo columnInfo, object value )
        {
            var parameter = AddFilterParameter( columnInfo, value );
            return $"{columnInfo.ColumnName.EncloseInBrackets()} NOT LIKE {parameter}";
        }

        /// <summary>
        /// Only a leading % is added, so "abc" becomes "%abc".
        /// </summary>
        private string EndsWith( ColumnInfo columnInfo, object value )
        {
            var wildcardValue = "%" + value.ToString().EscapeWildcards();
            var parameter = AddFilterParameter( columnInfo, wildcardValue );
            return $"{columnInfo.ColumnName.EncloseInBrackets()} LIKE {parameter}";
        }

        /// <summary>
        /// Both null and DBNull map to IS NULL without using up a parameter number.
        /// </summary>
        private string EqualTo( ColumnInfo columnInfo, object value )
        {
            var columnName = columnInfo.ColumnName.EncloseInBrackets();

            if ( value == null || value == DBNull.Value )
            {
                return $"{columnName} IS NULL";
            }
            var parameter = AddFilterParameter( columnInfo, value );
            return $"{columnName} = {parameter}";
        }

        /// <summary>
        /// Filter values are converted with the invariant culture, so text such as dates and
        /// decimals parses the same whatever the session culture; an operator outside the listed
        /// cases throws ArgumentOutOfRangeException.
        /// </summary>
        private string GenerateFilterExpression( FilterDescriptor filterDescriptor )
        {
            var columnInfo = GetColumn( filterDescriptor.Name );
            var value = ValueConverter.Convert( filterDescriptor.Value, columnInfo.DataType, CultureInfo.InvariantCulture );

            switch ( filterDescriptor.Operator )
            {
                case FilterOperator.EqualTo:
                    return EqualTo( columnInfo, value );
                case FilterOperator.NotEqualTo:
                    return DoesNotEqual( columnInfo, value );
                case FilterOperator.LessThan:
                    return LessThan( columnInfo, value );
                case FilterOperator.LessThanOrEqualTo:
                    return LessThanOrEqualTo( columnInfo, value );
                case FilterOperator.GreaterThan:
                    return GreaterThan( columnInfo, value );
                case FilterOperator.GreaterThanOrEqualTo:
                    return GreaterThanOrEqualTo( columnInfo, value );
                case FilterOperator.Matches:
                    return Matches( columnInfo, value );
                case FilterOperator.DoesNotMatch:
                    return DoesNotMatch( columnInfo, value );
                case FilterOperator.StartsWith:
                    return StartsWith( columnInfo, value );
                case FilterOperator.EndsWith:
                    return EndsWith( columnInfo, value );
                case FilterOperator.Contains:
                    return Contains( columnInfo, value );
                case FilterOperator.DoesNotContain:
                    return DoesNotContain( columnInfo, value );
                default:
                    throw new ArgumentOutOfRangeException( nameof(FilterDescriptor.Operator) );
            }
        }

        private string GreaterThan( ColumnInfo columnInfo, object value )
        {
            var parameter = AddFilterParameter( columnInfo, value );
            return $"{columnInfo.ColumnName.EncloseInBrackets()} > {parameter}";
        }

        private string GreaterThanOrEqualTo( ColumnInfo columnInfo, object value )
        {
            var parameter = AddFilterParameter( columnInfo, value );
            return $"{columnInfo.ColumnName.EncloseInBrackets()} >= {parameter}";
        }

        private string LessThan( ColumnInfo columnInfo, object value )
        {
            var parameter = AddFilterParameter( columnInfo, value );
            return $"{columnInfo.ColumnName.EncloseInBrackets()} < {parameter}";
        }

        private string LessThanOrEqualTo( ColumnInfo columnInfo, object value )
        {
            var parameter = AddFilterParameter( columnInfo, value );
            return $"{columnInfo.ColumnName.EncloseInBrackets()} <= {parameter}";
        }

        /// <summary>
        /// Like DoesNotMatch, the value is used as the LIKE pattern without escaping.
        /// </summary>
        private string Matches( ColumnInfo columnInfo, object value )
        {
            var parameter = AddFilterParameter( columnInfo, value );
            return $"{columnInfo.ColumnName.EncloseInBrackets()} LIKE {parameter}";
        }

        /// <summary>
        /// Only a trailing % is added, so "abc" becomes "abc%".
        /// </summary>
        private string StartsWith( ColumnInfo columnInfo, object value )
        {
            var wildcardValue = value.ToString().EscapeWildcards() + "%";
            var parameter = AddFilterParameter( columnInfo, wildcardValue );
            return $"{columnInfo.ColumnName.EncloseInBrackets()} LIKE {parameter}";
        }
    }
}
