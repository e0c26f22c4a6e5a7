/*
 * Turns a set of filter criteria into one ServiceNow encoded query string, with field metadata
 * used to resolve each criterion's name and convert its value. Fields come from the constructor or
 * AddField, and filters from the AddFilter overloads or AddFilters. BuildQuery turns each filter
 * into an "element, operator, value" term, optionally appends a "sys_mod_count!=0" term, and joins
 * the terms with "^". A filter whose name matches no known field makes the whole build throw
 * ArgumentException, so the fields must be supplied before BuildQuery is called.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

#endregion

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class QueryBuilder
    {
        /// <summary>
        /// "^" is the AND separator between terms in a ServiceNow encoded query.
        /// </summary>
        private const string QueryDelimiter = "^";
        private readonly List<FieldInfo> _fields = new List<FieldInfo>();
        private readonly List<Criteria> _filterCriteria = new List<Criteria>();

        public QueryBuilder(IEnumerable<FieldInfo> fieldInfo)
        {
            _fields.AddRange(fieldInfo);
        }

        public QueryBuilder()
        {
        }

        public bool ExcludeNewRecords { get; set; }

        public void ClearFilters()
        {
            _filterCriteria.Clear();
        }

        public void AddField(FieldInfo field)
        {
            _fields.Add(field);
        }

        public void AddFilter(IFilterCriteria filter)
        {
            _filterCriteria.Add(new Criteria(filter));
        }

        public void AddFilters(IEnumerable<IFilterCriteria> filters)
        {
            _filterCriteria.AddRange(filters.Select(filter => new Criteria(filter)));
        }

        public void AddFilter(Criteria filter)
        {
            _filterCriteria.Add(filter);
        }

        public string BuildQuery()
        {
            // Filters are formatted in the order they were added, and any failing filter aborts
            // the whole build.
            var query = _filterCriteria.Select(filter => BuildQuery(filter)).ToList();

            // For example, two filters with this flag on give three terms, shaped as
            // "a^b^sys_mod_count!=0".
            if (ExcludeNewRecords)
                query.Add(string.Format(CultureInfo.InvariantCulture, "{0}!=0", "sys_mod_count"));

            // With no filters and the flag off, the result is an empty string.
            return string.Join(QueryDelimiter, query.ToArray());
        }

        private string BuildQuery(Criteria filter)
        {
            return BuildQuery(filter.Name, filter.Relation, filter.Value);
        }

        private string BuildQuery(string name, Relation relation, string value)
        {
            // The name may be a display label or an element name, and the first match wins. The
            // query itself always uses the element name.
            var fieldInfo = _fields.FirstOrDefault(x => x.Label == name || x.Element == name);

            if (fieldInfo == null)
                throw FieldNotFoundException(name);

            var filterValue = GetFilterValue(fieldInfo, value);

            // No culture is given here, so filterValue is written through its own ToString.
            return string.Format("{0}{1}{2}", fieldInfo.Element, relation.Operator(), filterValue);
        }

        private object GetFilterValue(FieldInfo field, string value)
        {
            // A null or empty value still produces a term, one whose right side is empty.
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            try
            {
                // Choices are checked first, so a choice field's value never goes through the date
                // or time conversions below.
                if (field.HasChoices)
                {
                    return GetValueFromSelectedChoice(field, value);
                }

                // The input must match "yyyy-MM-ddTHH:mm:ss" exactly, or ParseExact throws and the
                // catch below wraps the error.
                if (field.FieldType.DataType == typeof (DateTime))
                {
                    return FormatFilterDateTime(value);
                }

                GlideTime time;
                // If parsing fails, the raw value falls through to the final return unchanged.
                if (field.FieldType.DataType == typeof (GlideTime) && GlideTime.TryParseOrchestrator(value, out time))
                {
                    return time.ToUniversal().ToString();
                }

                GlideDuration duration;
                if (field.FieldType.DataType == typeof(GlideDuration) && GlideDuration.TryParse(value, out duration))
                {
                    // Durations are sent as a server-side script expression rather than as a
                    // literal.
                    return "javascript:gs.getDurationDate('" + duration.ToServiceNowFormat() + "')";
                }

                return value;
            }
            catch (Exception ex)
            {
                // This wraps every failure, including an invalid choice, and adds the field label
                // to the message.
                throw new FormatException("Failed to format value for field '" + field.Label + "'. " + ex.Message, ex);
            }
        }

        private static object GetValueFromSelectedChoice(FieldInfo field, string value)
        {
            // The label comparison is ordinal and case-sensitive.
            var fieldChoice = field.Choices.FirstOrDefault(x => x.Label.Equals(value));
            if (fieldChoice == null)
            {
                // An unmatched label passes through as typed unless the field's choice style is
                // DropDownMustSpecifiy.
                if (field.Choice.Equals(ChoiceStyle.DropDownMustSpecifiy))
                    throw new ApplicationException(string.Format("The value '{0}' is not a valid selection for the {1} field", value, field.Label));
                return value;
            }
            return fieldChoice.Value;
        }

        private string FormatFilterDateTime(string value)
        {
            var dateTime = DateTime.ParseExact(value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            // The parsed value has no time zone, so ToUniversalTime treats it as local time. For
            // example, 10:00:00 on a UTC+2 machine becomes 08:00:00.
            return dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static Exception FieldNotFoundException(string name)
        {
            return new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The field '{0}' was not found.", name));
        }
    }
}
