/*
 * Values for query parameters, each with a raw form (ToString) and a URL form (Encode). The base
 * class URL-encodes its string. The filter and sort subclasses encode the inner value through the
 * base and then add operator or sign syntax around it, so that syntax is never escaped.
 * Query.BuildQuery calls Encode on each control and filter value.
 */
using System.Globalization;
using System.Web;

namespace Evmeto.IntegrationPack.Cisco.Pi.Service
{
    public class QueryParamValue
    {
        private readonly string _value;

        public QueryParamValue(string value)
        {
            _value = value;
        }

        /// <summary>
        /// Virtual so subclasses can add syntax around the encoded value.
        /// </summary>
        public virtual string Encode()
        {
            return HttpUtility.UrlEncode(_value);
        }


        /// <summary>
        /// The raw, unencoded string, used by the subclasses' ToString.
        /// </summary>
        protected virtual string Value => _value;

        public static implicit operator string(QueryParamValue queryParamValue)
        {
            return queryParamValue.ToString();
        }

        /// <summary>
        /// The raw text, which Query reads back through the implicit conversion to parse booleans
        /// and numbers.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }

    /// <summary>
    /// Written as operator("value"): ("abc", "contains") gives contains("abc"), and the value is
    /// URL-encoded before the quotes and parentheses are added.
    /// </summary>
    public class QueryParamFilterExpression : QueryParamValue
    {
        private readonly string _operatorFunction;

        public QueryParamFilterExpression(string filterValue, string operatorFunction) : base(filterValue)
        {
            _operatorFunction = operatorFunction;
        }

        public override string Encode()
        {
            // Encode the value (this forwards down the inheritance hierarchy to leaf level, then back up)
            string encodedValue = base.Encode();

            // Format it per the filter operator requirements
            return Format(encodedValue);
        }

        public static implicit operator string(QueryParamFilterExpression filterExpression)
        {
            return filterExpression.ToString();
        }

        public override string ToString()
        {
            return Format(Value);
        }

        private string Format(string value)
        {
            return IgnoreFunctionValue(_operatorFunction)
                ? string.Format(CultureInfo.InvariantCulture, "{0}()", _operatorFunction)
                : string.Format(CultureInfo.InvariantCulture, "{0}(\"{1}\")", _operatorFunction, value);
        }

        /// <summary>
        /// Operators that take no argument: for these the value is dropped, so isNull gives
        /// isNull().
        /// </summary>
        private bool IgnoreFunctionValue(string function)
        {
            return function == "isNull" || function == "notIsNull"
                   || function == "isEmpty" || function == "notIsEmpty"
                   || function == "isTrue" || function == "isFalse";
        }
    }

    /// <summary>
    /// Puts + or - in front of the field name to set the sort direction.
    /// </summary>
    public class QueryParamSortExpression : QueryParamValue
    {
        private readonly string _sortOrder;
        private const string FormatString = "{0}{1}";

        public QueryParamSortExpression(string sortField, string sortOrder = "") : base(sortField)
        {
            _sortOrder = GetSortOrderInternal(sortOrder);
        }

        /// <summary>
        /// Accepts the word or the symbol form; anything else, including the default empty string,
        /// gives no sign at all.
        /// </summary>
        private static string GetSortOrderInternal(string sortOrder)
        {
            switch (sortOrder)
            {
                case "Ascending":
                case "+":
                    return "+";

                case "Descending":
                case "-":
                    return "-";

                default:
                    return string.Empty;
            }
        }

        public override string Encode()
        {
            // Encode the value (this forwards down the inheritance hierarchy to leaf level, then back up)
            string encodedValue = base.Encode();
            // The sign is added after encoding, so it reaches the URL unescaped: ("severity",
            // "Ascending") encodes as +severity.
            return string.Format(CultureInfo.InvariantCulture, FormatString, _sortOrder, encodedValue);
        }

        public static implicit operator string(QueryParamSortExpression sortExpression)
        {
            return sortExpression.ToString();
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, FormatString, _sortOrder, Value);
        }
    }
}
