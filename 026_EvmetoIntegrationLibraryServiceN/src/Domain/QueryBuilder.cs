/*
 * Turns a list of filter conditions into a ServiceNow encoded query string. Conditions are
 * collected through the AddCriteria overloads and rendered only when BuildQuery is called. Each is
 * rendered as field, operator and formatted value, and the results are joined with "^". When the
 * builder was given field metadata, a condition's name may be a label or an element name and is
 * resolved to the element; otherwise names pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public class QueryBuilder
    {
        /// <summary>
        /// Separator placed between conditions in the encoded query, combining them with AND.
        /// </summary>
        private const string QueryDelimiter = "^";
        private readonly List<FieldInfo> _fields = new List<FieldInfo>();
        /// <summary>
        /// Kept until ClearFilters is called, so repeated BuildQuery calls render the same
        /// conditions again.
        /// </summary>
        private readonly List<FilterDescriptor> _filterCriteria = new List<FilterDescriptor>();

        public QueryBuilder(IEnumerable<FieldInfo> fieldInfo = null)
        {
            if (fieldInfo != null)
            {
                _fields.AddRange(fieldInfo);
            }
        }

        public QueryBuilder()
        {
        }

        /// <summary>
        /// When set, BuildQuery appends sys_mod_count!=0 as an extra condition.
        /// </summary>
        public bool ExcludeNewRecords { get; set; }

        public void ClearFilters()
        {
            _filterCriteria.Clear();
        }

        public void AddCriteria(string name, FilterOperator relation, object value)
        {
            _filterCriteria.Add(new FilterDescriptor(name, relation, value));
        }

        public void AddCriteria(IEnumerable<FilterDescriptor> criteria)
        {
            foreach (var filterDescriptor in criteria)
            {
                AddCriteria(filterDescriptor);
            }
        }

        public void AddCriteria(FilterDescriptor filter)
        {
            _filterCriteria.Add(filter);
        }

        public string BuildQuery()
        {
            // Example: EqualTo on "Priority" with 1, where a field has label "Priority" and
            // element "priority", plus ExcludeNewRecords, gives "priority=1^sys_mod_count!=0".
            // With no criteria and the flag off the result is an empty string.
            var queryParts = _filterCriteria.Select(filter => BuildQuery(filter)).ToList();

            if (ExcludeNewRecords)
            {
                queryParts.Add(string.Format(CultureInfo.InvariantCulture, "{0}!=0", "sys_mod_count"));
            }

            return string.Join(QueryDelimiter, queryParts.ToArray());
        }

        private string BuildQuery(FilterDescriptor filter)
        {
            return BuildQuery(filter.Name, filter.Operator, filter.Value);
        }

        private string BuildQuery(string name, FilterOperator relation, object value)
        {
            // Value and operator are formatted before the field lookup, so an unsupported operator
            // is reported before an unknown field.
            var strValue = FormatValue(value);
            var strRelation = ServiceNowRelation(relation);

            // Field metadata is matched by label or element with exact, case-sensitive comparison;
            // the first match wins and its element name is used.
            if (_fields.Any())
            {
                var field = _fields.FirstOrDefault(
                    x => x.Label == name || x.Element == name);

                if (field == null)
                {
                    throw FieldNotFoundException(name);
                }

                return field.Element + strRelation + strValue;
            }

            return name + strRelation + strValue;
        }

        private static string FormatValue(object value)
        {
            // A null value renders as nothing, so the condition ends at its operator, for example
            // "name=".
            if (value == null)
            {
                return string.Empty;
            }

            var valueType = value.GetType();

            if (valueType == typeof(DateTime))
            {
                return ((DateTime)value).ToServiceNowString();
            }

            if (valueType == typeof(TimeSpan))
            {
                var ts = (TimeSpan)value;

                // A TimeSpan is sent as a UTC date-time on 1970-01-01 offset by its length, so 1 h
                // 30 min becomes 01:30:00 on that day.
                return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(ts.TotalSeconds).ToServiceNowString();
            }

            if (valueType == typeof(bool))
            {
                // Booleans become "true" or "false", since bool.ToString gives "True" or "False".
                return value.ToString().ToLower();
            }

            // Numbers and all other values use their own ToString.
            return value.ToString();
        }

        private static string ServiceNowRelation(FilterOperator relation)
        {
            switch (relation)
            {
                // After and GreaterThan share ">", and Before and LessThan share "<".
                case FilterOperator.After:
                    return ">";
                case FilterOperator.Before:
                    return "<";
                case FilterOperator.EqualTo:
                    return "=";
                case FilterOperator.NotEqualTo:
                    return "!=";
                case FilterOperator.LessThan:
                    return "<";
                case FilterOperator.LessThanOrEqualTo:
                    return "<=";
                case FilterOperator.GreaterThan:
                    return ">";
                case FilterOperator.GreaterThanOrEqualTo:
                    return ">=";
                case FilterOperator.StartsWith:
                    return "STARTSWITH";
                case FilterOperator.EndsWith:
                    return "ENDSWITH";
                case FilterOperator.Contains:
                    return "LIKE";
                case FilterOperator.DoesNotContain:
                    return "NOT LIKE";
                default:
                    // Values outside the listed operators throw ArgumentException.
                    throw new ArgumentException("Relation not supported");
            }
        }

        private static Exception FieldNotFoundException(string name)
        {
            return new ArgumentException(string.Format(
                CultureInfo.InvariantCulture,
                "The field '{0}' was not found.", name));
        }
    }
}
