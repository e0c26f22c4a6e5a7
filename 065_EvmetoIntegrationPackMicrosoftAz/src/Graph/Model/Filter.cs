/*
 * Builds the text of one OData $filter clause from a property name, an operator, a value and the
 * value's declared Type. ToString, and the implicit string conversion that calls it, pick a layout
 * by operator: name, operator and value for comparisons, a function call for StartsWith, EndsWith
 * and Contains, or an any() lambda when Type is IEnumerable<string>. Values are rendered by the
 * declared Type, not by their runtime type, and DoesNotContain wraps the Contains form in not().
 */
using System;
using System.Net;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.AdService;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model
{
    public class Filter
    {
        /// <summary>
        /// Although the enum is marked Flags, FormatFilter matches only single members; a
        /// combination such as Eq | Ne falls to the default case and throws AdServiceException.
        /// </summary>
        [Flags]
        public enum OperatorEnum
        {
            Eq = 2,
            Ne = 1 << 2,
            Lt = 1 << 3,
            Le = 1 << 4,
            Gt = 1 << 5,
            Ge = 1 << 6,
            StartsWith = 1 << 11,
            EndsWith = 1 << 12,
            Contains = 1 << 13,
            DoesNotContain = 1 << 14,
        }

        public Filter(string name, OperatorEnum op, object value, Type type)
        {
            Name = name;
            Operator = op;
            Value = value;
            Type = type;
        }
        /// <summary>
        /// Lets a Filter be passed wherever a string is expected.
        /// </summary>
        public static implicit operator string(Filter filter)
        {
            return filter.ToString();
        }

        public override string ToString()
        {
            return FormatFilter();
        }

        public string Name { get; }
        public OperatorEnum Operator { get; }
        public object Value { get; }
        public Type Type { get; }

        private string FormatFilter()
        {
            switch (Operator)
            {
                case OperatorEnum.Eq:
                case OperatorEnum.Ne:
                case OperatorEnum.Lt:
                case OperatorEnum.Le:
                case OperatorEnum.Gt:
                case OperatorEnum.Ge:
                    return FormatRelationFilter();

                case OperatorEnum.StartsWith:
                case OperatorEnum.EndsWith:
                    // The member name goes out unchanged as the function name, e.g.
                    // StartsWith(displayName, 'Ann').
                    return FormatFunctionFilter(Operator.ToString(), false);

                case OperatorEnum.Contains:
                    return FormatContainsFilter();

                case OperatorEnum.DoesNotContain:
                    return FormatDoesNotContainFilter();

                default:
                    throw new AdServiceException($"Filter operator '{Operator}' is not recognized or not supported.");
            }
        }

        private string FormatRelationFilter()
        {
            // E.g. Name "jobTitle", Eq and string "Dev" give jobTitle eq 'Dev'.
            return $"{Name} {FormatOperator()} {FormatValue()}";
        }

        private string FormatOperator()
        {
            var op = Operator;

            // For DateTime values the strict comparisons are widened to inclusive ones, so Lt
            // becomes le and Gt becomes ge; the enum name is then lower-cased to the OData
            // keyword.
            if (Type == typeof(DateTime) && op == OperatorEnum.Lt)
            {
                op = OperatorEnum.Le;
            }

            if (Type == typeof(DateTime) && op == OperatorEnum.Gt)
            {
                op = OperatorEnum.Ge;
            }

            return op.ToString().ToLower();
        }

        private string FormatContainsFilter()
        {
            if (!IsCollectionType)
                return FormatFunctionFilter(Operator.ToString());

            return FormatCollectionContainsFilter();
        }

        private string FormatDoesNotContainFilter()
        {
            if (!IsCollectionType)
                return FormatFunctionFilter(OperatorEnum.Contains.ToString(), negate: true);

            return FormatCollectionContainsFilter(negate: true);
        }

        private string FormatFunctionFilter(string functionName, bool negate = false)
        {
            var normalFilter = $"{functionName}({Name}, {FormatValue()})";

            if (!negate)
                return normalFilter;

            return $"not({normalFilter})";
        }

        private string FormatCollectionContainsFilter(bool negate = false)
        {
            // For a string collection the test asks whether any element equals the value, e.g.
            // otherMails/any(s:s eq 'x'), and is wrapped in not() when negated.
            var normalFilter = $"{Name}/any(s:s eq {FormatValue()})";

            if (!negate)
                return normalFilter;

            return $"not({normalFilter})";
        }

        private bool IsCollectionType => Type == typeof(System.Collections.Generic.IEnumerable<string>);

        private string FormatValue()
        {
            // Null gives the literal null whatever the Type; types not listed below fall back to
            // Value.ToString() without quotes.
            if (Value == null)
                return FormatNullValue();

            if (Type == typeof(string))
                return FormatStringValue(Value);

            if (Type == typeof(System.Collections.Generic.IEnumerable<string>))
                return FormatStringValue(Value);

            if (Type == typeof(int))
                return FormatNumericValue(Value);

            if (Type == typeof(long))
                return FormatNumericValue(Value);

            if (Type == typeof(byte))
                return FormatNumericValue(Value);

            if (Type == typeof(bool))
                return FormatBoolValue(Value);

            if (Type == typeof(DateTime))
                return FormatDateTimeValue(Value);

            return Value.ToString();
        }

        private static string FormatNullValue()
        {
            return "null";
        }

        private static string FormatNumericValue(object value)
        {
            return value.ToString();
        }

        private static string FormatBoolValue(object value)
        {
            // bool.ToString gives True or False, which is lowered to the OData literals true and
            // false.
            return value.ToString().ToLower();
        }

        private static string FormatStringValue(object value)
        {
            // Single quotes are doubled, then the value is URL-encoded inside single quotes, so a
            // space becomes + and a quote becomes %27%27.
            return $"'{WebUtility.UrlEncode(value.ToString().Replace("'", "''"))}'";
        }

        private static string FormatDateTimeValue(object value)
        {
            // ToUniversalTime turns a Local or Unspecified value into UTC, so the K specifier
            // writes Z; seconds are the finest unit kept.
            if (value is DateTime asDateTime)
                return asDateTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssK", System.Globalization.CultureInfo.InvariantCulture);

            // A string value is parsed with the current culture before the same UTC formatting;
            // any other value, or an unparseable string, throws AdServiceException.
            if (value is string asString && DateTime.TryParse(asString, out var valueAsDate))
                return valueAsDate.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssK", System.Globalization.CultureInfo.InvariantCulture);

            throw new AdServiceException($"Value '{value}' is not a valid DateTime value.");
        }
    }
}
