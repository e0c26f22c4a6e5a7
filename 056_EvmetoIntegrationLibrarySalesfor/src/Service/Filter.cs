using System;
using System.Globalization;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.IntegrationLibrary.Salesforce.Service
{
    /// <summary>
    /// One SOQL condition on a field; ToString gives its WHERE text, e.g. "Name LIKE 'Acme%'".
    /// </summary>
    public class Filter
    {
        /// <summary>
        /// The member names stand as they are. ToString maps each one to its SOQL form.
        /// </summary>
        public enum Operator
        {
            Equals,
            NotEquals,
            LessThan,
            GreaterThan,
            LessThanOrEquals,
            GreaterThanOrEquals,
            Contains,
            NotContains,
            StartsWith,
            NotStartWith,
            Includes,
            Excludes
        }

        public Filter(FieldInfo field, Operator @operator, object value)
        {
            Field = field;
            Op = @operator;
            Value = value;
        }

        public FieldInfo Field { get; }
        public Operator Op { get; }
        public object Value { get; }

        public override string ToString()
        {
            var name = Field.Name;
            switch (Op)
            {
                case Operator.Equals: return $"{name} = {Literal(Value)}";
                case Operator.NotEquals: return $"{name} != {Literal(Value)}";
                case Operator.LessThan: return $"{name} < {Literal(Value)}";
                case Operator.GreaterThan: return $"{name} > {Literal(Value)}";
                case Operator.LessThanOrEquals: return $"{name} <= {Literal(Value)}";
                case Operator.GreaterThanOrEquals: return $"{name} >= {Literal(Value)}";
                // Example: value "50%_off" gives "Name LIKE '%50\%\_off%'".
                case Operator.Contains: return $"{name} LIKE '%{Like(Value)}%'";
                // Wrapped in parentheses so the negation stays one condition when joined with
                // others.
                case Operator.NotContains: return $"(NOT {name} LIKE '%{Like(Value)}%')";
                case Operator.StartsWith: return $"{name} LIKE '{Like(Value)}%'";
                case Operator.NotStartWith: return $"(NOT {name} LIKE '{Like(Value)}%')";
                // Only one literal goes in the list, so a single value is matched.
                case Operator.Includes: return $"{name} INCLUDES ({Literal(Value)})";
                case Operator.Excludes: return $"{name} EXCLUDES ({Literal(Value)})";
                default: throw new SalesforceServiceException($"Filter operator '{Op}' not supported.");
            }
        }

        /// <summary>
        /// Strings are quoted, dates and times are written in UTC without quotes as SOQL wants them
        /// for the field's type, numbers in the invariant culture.
        /// </summary>
        private string Literal(object value)
        {
            switch (value)
            {
                // An unquoted null, so Equals gives "Name = null".
                case null: return "null";
                case string s: return "'" + Escape(s) + "'";
                case bool b: return b ? "true" : "false";
                // Date and Time fields take the value's own clock parts without conversion. Only
                // the general DateTime case converts to UTC, and it treats an Unspecified kind as
                // local.
                case DateTime d when Field.Type == FieldType.Date: return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case DateTime d when Field.Type == FieldType.Time: return d.ToString("HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
                case DateTime d: return d.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
                // Checked after the DateTime cases so those win. Numbers use the invariant
                // culture, giving "1.5" rather than "1,5".
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return "'" + Escape(value.ToString()) + "'";
            }
        }

        private static string Escape(string s)
        {
            // Backslashes are doubled first so the ones added before quotes are not doubled again.
            // Example: "it's" becomes "it\'s".
            return s.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// LIKE wildcards in the value are matched literally.
        /// </summary>
        private static string Like(object value)
        {
            // Quotes are escaped before the wildcards, so the backslashes added for % and _ are
            // not doubled. A null value becomes an empty string, so Contains gives LIKE '%%'.
            return Escape(Convert.ToString(value, CultureInfo.InvariantCulture)).Replace("%", "\\%").Replace("_", "\\_");
        }
    }
}
