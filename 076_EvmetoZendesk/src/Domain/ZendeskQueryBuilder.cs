/*
 * Turns filter objects from PowerShell into a Zendesk search query string. BuildQuery parses each
 * filter into a name, an operator and a value. It joins a keyword from BuildKeyword, a symbol from
 * BuildOperator and a formatted value from BuildValue into one term, then joins the terms with
 * spaces. BuildValue looks up the filter name in the supplied FilterAttribute list and formats the
 * value by that attribute's declared type through the public Convert helpers. SupportsKeywordNone
 * decides whether a missing value may be sent as none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Text;

using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Zendesk.Library.Attributes;
using Evmeto.Zendesk.Library.Exception;
using FilterOperator = Evmeto.IntegrationModule.Common.FilterOperator;

namespace Evmeto.Zendesk.Domain
{
    public class ZendeskQueryBuilder
    {
        /// <summary>
        /// Example: filters status EqualTo open and priority NotEqualTo low, both typed string,
        /// give "status:open -priority:low". An empty array gives an empty string, and terms keep
        /// the order of the array.
        /// </summary>
        public static string BuildQuery(PSObject[] filters,
            IList<FilterAttribute> filterSet)
        {
            var descriptorParser = new FilterDescriptorParser();
            IList<string> queryValues = new List<string>();
            foreach (PSObject filter in filters)
            {
                StringBuilder builder = new StringBuilder();

                // A parse failure is not caught here, so it propagates and aborts the whole query.
                FilterDescriptor filterDescriptor = descriptorParser.ParseFilter(filter);

                builder.Append(BuildKeyword(filterDescriptor));
                builder.Append(BuildOperator(filterDescriptor));
                builder.Append(BuildValue(filterSet,
                    filterDescriptor));

                queryValues.Add(builder.ToString());
            }

            string queryParameters = string.Join(" ",
                queryValues);

            return $"{queryParameters}";
        }

        private static string BuildKeyword(FilterDescriptor criteria)
        {
            switch (criteria.Operator)
            {
                case FilterOperator.NotEqualTo:
                case FilterOperator.DoesNotMatch:
                    // The minus prefix turns the term into a negation, so NotEqualTo on status with
                    // value open becomes "-status:open".
                    return "-" + criteria.Name; //Zendesk does not support NOT operator,
                                         //instead a leading - keyword is used to mimic the NOT query
                default:
                    return criteria.Name;
            }
        }

        /// <summary>
        /// Maps the operator to the comparison symbol Zendesk expects; an operator without a case
        /// here yields an empty string, so the term becomes the name directly followed by the
        /// value.
        /// </summary>
        private static string BuildOperator(FilterDescriptor criteria)
        {
            var operatorBuilder = new StringBuilder();

            switch (criteria.Operator)
            {
                case FilterOperator.EqualTo:
                case FilterOperator.NotEqualTo:
                case FilterOperator.Matches:
                case FilterOperator.DoesNotMatch:
                    operatorBuilder.Append(":");
                    break;
                case FilterOperator.GreaterThan:
                    operatorBuilder.Append(">");
                    break;
                case FilterOperator.GreaterThanOrEqualTo:
                    operatorBuilder.Append(">=");
                    break;
                case FilterOperator.LessThan:
                    operatorBuilder.Append("<");
                    break;
                case FilterOperator.LessThanOrEqualTo:
                    operatorBuilder.Append("<=");
                    break;
                // Before and After produce the same symbols as LessThan and GreaterThan, and
                // BuildValue formats dates for all four in the same way.
                case FilterOperator.Before:
                    operatorBuilder.Append("<"); //Considers the seconds as well.
                    break;
                case FilterOperator.After:
                    operatorBuilder.Append(">"); //Considers the seconds as well.
                    break;
            }

            return operatorBuilder.ToString();
        }

        /// <summary>
        /// Formats the value according to the FilterAttribute whose Id equals the filter name,
        /// compared case-sensitively. A name missing from the list, or an attribute type other than
        /// string, DateTime or bool, yields an empty value, so a filter foo EqualTo bar becomes
        /// "foo:".
        /// </summary>
        private static string BuildValue(IEnumerable<FilterAttribute> filters,
            FilterDescriptor criteria)
        {
            FilterAttribute supportedCriteria = filters.FirstOrDefault(f => f.Id == criteria.Name);
            if (supportedCriteria == null)
            {
                return string.Empty;
            }

            // A null value never reaches the converters: it becomes none for the names
            // SupportsKeywordNone lists, as in assignee:none, and raises a ZendeskException for
            // any other name.
            if (criteria.Value == null)
            {
                if (SupportsKeywordNone(supportedCriteria))
                {
                    return "none"; //Zendesk doesn't support null, empty string, but some filters support the keyword none
                }

                throw new ZendeskException(Strings.FilterDoesNotSupportNull);
            }

            if (supportedCriteria.Type == typeof(string))
            {
                return ConvertToString(criteria.Value, criteria.Operator, supportedCriteria);
            }

            // With EqualTo, NotEqualTo, Matches or DoesNotMatch, a DateTime value loses its time
            // and is sent as year-month-day only; the range operators and Before/After keep hours,
            // minutes, seconds and the offset.
            if (supportedCriteria.Type == typeof(DateTime))
            {
                // FilterOperator.Before and After require ISO 8601 with time zone - e.g., created:\<2015-01-07T14:12:00Z
                // and FilterOperator.LessThan, LessThanOrEqual, GreaterThan and GreaterThanOrEqual require ISO 8601 with time zone - e.g., created:>2015-01-07T14:12:00Z
                if (criteria.Operator == FilterOperator.Before
                    || criteria.Operator == FilterOperator.After
                    || criteria.Operator == FilterOperator.LessThan
                    || criteria.Operator == FilterOperator.GreaterThan
                    || criteria.Operator == FilterOperator.LessThanOrEqualTo
                    || criteria.Operator == FilterOperator.GreaterThanOrEqualTo)
                {
                    return ConvertToIso8601DateTimeString(criteria.Value);
                }

                return ConvertToDateString(criteria.Value);
            }

            // Booleans are written through the invariant culture as True or False.
            if (supportedCriteria.Type == typeof(bool))
            {
                return ConvertToBoolString(criteria.Value);
            }

            return string.Empty;
        }

        /// <summary>
        /// Public so other code can format a string value the same way. The value first passes
        /// through ZendeskValueConverter, and an empty result is treated like null. With Matches or
        /// DoesNotMatch the value is wrapped in double quotes, so subject Matches hello world
        /// becomes subject:"hello world".
        /// </summary>
        public static string ConvertToString(object value,
            FilterOperator filterOperator,
            FilterAttribute filter)
        {
            var converter = new ZendeskValueConverter();
            var converted = converter.Convert(value,
                typeof(string)).ToString();

            if (converted.IsNullOrEmpty())
            {
                if (SupportsKeywordNone(filter))
                {
                    return "none"; //Zendesk doesn't support null, empty string, but some filters support the keyword “none”
                }

                throw new ZendeskException(Strings.FilterDoesNotSupportNullOrEmptyString);
            }

            if (filterOperator == FilterOperator.Matches
                || filterOperator == FilterOperator.DoesNotMatch)
            {
                converted = $"\"{converted}\"";
            }

            return converted;
        }

        /// <summary>
        /// Converts to DateTime and keeps only the calendar date, dropping any time part; the
        /// invariant culture keeps the digits and separators fixed.
        /// </summary>
        public static string ConvertToDateString(object value)
        {
            var converter = new ZendeskValueConverter();
            var dateTime = (DateTime)converter.Convert(value,
                typeof(DateTime)); // YYYY-MM-DD See https://developer.zendesk.com/rest_api/docs/core/ticket_export#query-string-syntax

            return dateTime.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Converts to DateTimeOffset so the value keeps its offset, then writes the date, the time
        /// to the second and the offset marker; fractions of a second are dropped.
        /// </summary>
        public static string ConvertToIso8601DateTimeString(object value)
        {
            var converter = new ZendeskValueConverter();
            // ISO 8601 format with time zone YYYY-MM-DDTHH:MM:SSZ See https://developer.zendesk.com/rest_api/docs/core/ticket_export#filter-by-time
            // K displays Z for UTC or the offset otherwise
            var dateTimeOffset = (DateTimeOffset)converter.Convert(value, typeof(DateTimeOffset));

            return dateTimeOffset.ToString("yyyy-MM-ddTHH:mm:ssK", System.Globalization.CultureInfo.InvariantCulture);
        }
        public static string ConvertToBoolString(object value)
        {
            var converter = new ZendeskValueConverter();
            var boolValue = (bool)converter.Convert(value,
                typeof(bool));

            return boolValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Lists the filter names that accept none as a value; the match is exact and
        /// case-sensitive, so Assignee would not qualify.
        /// </summary>
        private static bool SupportsKeywordNone(FilterAttribute filter)
        {
            // ref: https://support.zendesk.com/hc/en-us/articles/360001076287-How-to-do-Ticket-search-optimization
            switch (filter.Id)
            {
                case "assignee":
                case "submitter":
                case "requester":
                case "commenter":
                case "organization":
                case "cc":
                case "email":
                case "phone":
                case "group":
                case "external_id":
                case "tags":
                case "via":
                    return true;
                default:
                    return false;
            }
        }
    }
}
