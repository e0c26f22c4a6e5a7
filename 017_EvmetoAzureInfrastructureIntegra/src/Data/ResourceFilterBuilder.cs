/*
 * Turns Filter objects into one filter expression string, joining the parts with " and ". Each
 * static Build overload creates a fresh builder, collects the filters and formats them. Only
 * EqualTo, NotEqualTo and Contains are supported, and eq and ne only for string-typed filters.
 * Values are written as single-quoted literals with embedded quotes doubled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class ResourceFilterBuilder
    {
        public static string Build(IEnumerable<Filter> filters)
        {
            var c = new ResourceFilterBuilder();
            c.Add(filters);
            return c.Build();
        }

        public static string Build(Filter filter)
        {
            var c = new ResourceFilterBuilder();
            c.Add(filter);
            return c.Build();
        }

        public static string Build(params Filter[] filters)
        {
            var c = new ResourceFilterBuilder();
            c.Add(filters);
            return c.Build();
        }

        private void Add(Filter filter)
        {
            if (filter != null)
            {
                _filters.Add(filter);
            }
        }

        private void Add(IEnumerable<Filter> filters)
        {
            if (filters != null)
            {
                _filters.AddRange(filters);
            }
        }

        private string Build()
        {
            // With no filters collected the result is null; a list holding only null entries
            // passes this check and yields an empty string.
            if (!_filters.Any())
            {
                return null;
            }

            var sb = new StringBuilder();
            foreach (var filter in _filters)
            {
                if (filter == null)
                {
                    continue;
                }

                var formattedFilter = Format(filter);

                // The separator goes only between formatted filters. For example, name eq 'web1'
                // plus Contains 'prod' on tags gives "name eq 'web1' and substringof('prod',
                // tags)".
                if (sb.Length > 0)
                {
                    sb.Append(" and ");
                }
                sb.Append(formattedFilter);
            }

            return sb.ToString();
        }

        private static string Format(Filter filter)
        {
            if (filter == null)
            {
                return null;
            }

            var op = GetFilterOperator(filter);
            return Format(filter.Name, op, filter.Value, filter.Type);
        }

        private static string Format(string name, string op, object value, Type type)
        {
            // Comparison function cases
            if (op == "substringof")
            {
                // Contains is handled before the type check, so it is accepted whatever the
                // filter's Type is.
                return FormatSubstringFilter(name, value);
            }

            // Operator cases
            if (type == typeof (string))
            {
                return FormatStringFilter(name, op, value);
            }

            // Reached by eq or ne with any type other than string.
            throw ExceptionFactory.FilterTypeNotSupportedEx(type);
        }

        private static string FormatSubstringFilter(string name, object value)
        {
            return string.Format(CultureInfo.InvariantCulture, "substringof('{1}', {0})", name, EscapeLiteral(value));
        }

        private static string EscapeLiteral(object value)
        {
            // A null value becomes the empty literal ''. Doubling single quotes keeps the literal
            // closed, so a'b is written as 'a''b'.
            var text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            return text.Replace("'", "''");
        }

        private static string FormatStringFilter(string name, string op, object value)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} '{2}'", name, op, EscapeLiteral(value));
        }

        private static string GetFilterOperator(Filter filter)
        {
            // Composite masks such as Filter.Operator.String match no single case and throw here,
            // like every operator not listed.
            switch (filter.Op)
            {
                case Filter.Operator.EqualTo:
                    return "eq";
                case Filter.Operator.NotEqualTo:
                    return "ne";
                case Filter.Operator.Contains:
                    return "substringof";
                default:
                    throw ExceptionFactory.FilterOperatorNotSupportedEx(filter.Op);
            }
        }

        private readonly List<Filter> _filters = new List<Filter>();
    }
}
