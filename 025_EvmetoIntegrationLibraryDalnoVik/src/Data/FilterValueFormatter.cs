/*
 * Builds the text of filter values: quoted literals, quoted wildcard patterns and parenthesised
 * date intervals, all formatted with the invariant culture.
 */
using System;
using System.Globalization;

namespace Evmeto.IntegrationLibrary.DalnoVik.Data
{
    public class FilterValueFormatter
    {
        /// <summary>
        /// Produces "(start;end)" with both dates in the given format.
        /// </summary>
        public static string FormatDateInterval(DateTime date1, DateTime date2, string dateFormat)
        {
            return "(" + date1.ToString(dateFormat, CultureInfo.InvariantCulture)
                   + ";" + date2.ToString(dateFormat, CultureInfo.InvariantCulture) + ")";
        }

        public static string FormatDefaultValue(object value)
        {
            // Wraps the value's ToString text in double quotes, so 42 becomes "42".
            return string.Format("\"{0}\"", value);
        }

        /// <summary>
        /// Contains and DoesNotContain give the same *value* pattern, because the negation comes
        /// from Filter's "!~" operator. StartsWith gives value*, EndsWith gives *value, and other
        /// operators throw.
        /// </summary>
        public static string FormatWildcardValue(string value, Filter.Operator op)
        {
            switch (op)
            {
                case Filter.Operator.Contains:
                case Filter.Operator.DoesNotContain:
                    return FormatDefaultValue("*" + value + "*");
                case Filter.Operator.StartsWith:
                    return FormatDefaultValue(value + "*");
                case Filter.Operator.EndsWith:
                    return FormatDefaultValue("*" + value);
                default:
                    throw new Service.DalnoVikServiceException(string.Format("Filter operator {0} is not supported for wildcard filters", op));
            }
            
        }
    }
}
