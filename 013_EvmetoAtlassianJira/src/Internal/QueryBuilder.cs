/*
 * Builds a JQL query string from filter descriptors. Each filter is matched to an issue field by
 * id or display name, then to autocomplete metadata through that field's clause names. It is
 * written as "clause operator value", with the value formatted according to the metadata's first
 * type. The resulting statements are joined with AND and sorted by creation date. Filters whose
 * field or metadata cannot be found add no statement, while an unknown operator throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Atlassian.Jira.Core.Internal;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Atlassian.Jira.Internal
{
    public class QueryBuilder
    {
        private readonly Dictionary<string, IssueField> _issueFieldMap;
        private readonly List<JqlFieldMetadata> _autoCompleteData;

        public QueryBuilder(IEnumerable<IssueField> fields, IEnumerable<JqlFieldMetadata> autoCompleteData)
        {
            // Keyed by field id for direct lookup; ToDictionary throws if two fields share an id.
            _issueFieldMap = fields.ToDictionary(x => x.Id, x => x);
            _autoCompleteData = autoCompleteData.ToList();
        }

        /// <summary>
        /// Throws when the collection is empty; otherwise, for example, two matched filters give
        /// `status = "Done" AND priority != "High" ORDER BY created DESC` when ascending is false.
        /// </summary>
        public string BuildQuery(ICollection<FilterDescriptor> filters, bool ascending)
        {
            if (!filters.Any())
            {
                throw ExceptionFactory.NoFilterException();
            }

            // The sequence is lazy, so fields are resolved and values formatted only while
            // string.Join enumerates it.
            var statements = BuildQueryStatements(filters);

            return $"{string.Join(" AND ", statements)} ORDER BY created {(ascending ? "ASC" : "DESC")}";
        }

        private static string ResolveDurationValue(object filterValue)
        {
            var timeSpan = ValueConverter.Convert<TimeSpan>(filterValue);
            // The converted span is rendered through ToJiraTimeValueString and wrapped in double
            // quotes for JQL.
            return $@"""{timeSpan.ToJiraTimeValueString()}""";
        }

        private IEnumerable<string> BuildQueryStatements(ICollection<FilterDescriptor> items)
        {
            foreach (var criteria in items)
            {
                if (TryBuildQueryStatement(criteria, out var statement))
                {
                    yield return statement;
                }
            }
        }

        private static string ResolveIssueValue(object filterValue)
        {
            var key = ValueConverter.Convert<string>(filterValue);
            if (!string.IsNullOrEmpty(key))
            {
                return key;
            }

            // An empty or null key becomes the bare JQL keyword null, unquoted, so it matches
            // empty fields rather than a literal text.
            return "null";
        }

        private static bool IsCascadingOption(JqlFieldMetadata autoCompleteData)
        {
            // Matches any type name ending in "CascadingOption", not only the full class name that
            // BuildValue checks.
            return autoCompleteData.Types.Any(x => x.EndsWith("CascadingOption", StringComparison.Ordinal));
        }

        private static string GetJqlOperator(FilterOperator filterOperator, JqlFieldMetadata autoCompleteData)
        {
            switch (filterOperator)
            {
                case FilterOperator.Contains:
                    return "~";
                case FilterOperator.DoesNotContain:
                    return "!~";
                case FilterOperator.EqualTo:
                    // Cascading option values are emitted as a cascadeOption(...) function, which
                    // is compared with IN rather than =.
                    return IsCascadingOption(autoCompleteData) ? "IN" : "=";
                case FilterOperator.GreaterThan:
                    return ">";
                case FilterOperator.GreaterThanOrEqualTo:
                    return ">=";
                case FilterOperator.LessThan:
                    return "<";
                case FilterOperator.LessThanOrEqualTo:
                    return "<=";
                case FilterOperator.NotEqualTo:
                    return IsCascadingOption(autoCompleteData) ? "NOT IN" : "!=";
                default:
                    throw new ArgumentException($"The filter operator {filterOperator} could not be resolved.");
            }
        }

        private bool TryBuildQueryStatement(FilterDescriptor criteria, out string result)
        {
            result = string.Empty;

            // Unknown field names skip the filter instead of failing the query.
            if (!TryGetField(criteria.Name, out var field))
            {
                return false;
            }

            if (!TryGetAutoCompleteData(field, out var autoCompleteData))
            {
                return false;
            }

            // Unlike missing fields or metadata, an unsupported operator throws here and aborts
            // the whole query.
            var jqlOperator = GetJqlOperator(criteria.Operator, autoCompleteData);
            var jqlValue = BuildValue(field, autoCompleteData, criteria.Value);

            // The clause is the metadata's Value as returned by the server, so quoted clause names
            // stay quoted in the query.
            result = $"{autoCompleteData.Value} {jqlOperator} {jqlValue}";

            return true;
        }

        private static string ResolveStringValue(object filterValue)
        {
            var jqlValue = ValueConverter.Convert<string>(filterValue)
                                         .EscapeJqlText() ?? string.Empty;

            // Both null and empty text fall through to the unquoted null keyword.
            if (!jqlValue.IsNullOrEmpty())
            {
                return $@"""{jqlValue}""";
            }

            return $"null";
        }

        private static string ResolveDateTime(object filterValue)
        {
            switch (filterValue)
            {
                case DateTime dateTimeValue:
                    // Invariant formatting keeps the separators fixed regardless of culture, and
                    // precision stops at minutes.
                    return FormattableString.Invariant($@"""{dateTimeValue:yyyy-MM-dd HH:mm}""");
                case DateTimeOffset dateTimeOffsetValue:
                    return FormattableString.Invariant($@"""{dateTimeOffsetValue:yyyy-MM-dd HH:mm}""");
            }

            // Any value that is not a DateTime or DateTimeOffset, such as a preformatted string,
            // is quoted as plain text.
            return ResolveStringValue(filterValue);
        }

        private static string ResolveDate(object filterValue)
        {
            switch (filterValue)
            {
                case DateTime dateTimeValue:
                    return FormattableString.Invariant($@"""{dateTimeValue:yyyy-MM-dd}""");
                case DateTimeOffset dateTimeOffsetValue:
                    return FormattableString.Invariant($@"""{dateTimeOffsetValue:yyyy-MM-dd}""");
            }

            return ResolveStringValue(filterValue);
        }

        private string BuildValue(IssueField issueField, JqlFieldMetadata autoCompleteData, object filterValue)
        {
            // Only the first listed type decides the formatting.
            switch (autoCompleteData.Types.First())
            {
                case "java.util.Date":
                    // Fields whose schema type is "date" get only the day, for example
                    // "2020-01-31"; other date-typed fields get "2020-01-31 14:05".
                    return "date".Equals(issueField?.Schema.FieldType) ? ResolveDate(filterValue) : ResolveDateTime(filterValue);
                case "com.atlassian.jira.types.Duration":
                    return ResolveDurationValue(filterValue);
                case "com.atlassian.jira.issue.Issue":
                    return ResolveIssueValue(filterValue);
                case "com.atlassian.jira.issue.customfields.option.CascadingOption":
                    return ResolveCascadingOption(filterValue);
                default:
                    return ResolveStringValue(filterValue);
            }
        }

        private static readonly ValueConverter ValueConverter = new ValueConverter();

        private static T ConvertTo<T>(object value)
        {
            return ValueConverter.Convert<T>(value);
        }

        /// <summary>
        /// Splits on '-' and trims each part, so "Parent - Child" becomes
        /// cascadeOption("Parent","Child"). Empty parts are dropped, and option names that contain '-'
        /// are split too.
        /// </summary>
        public string ResolveCascadingOption(object value)
        {
            var split = ConvertTo<string>(value)
                       .Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries)
                       .Select(x => $@"""{x.Trim().EscapeJqlText()}""");

            // Parts keep their input order and are joined without spaces.
            return $"cascadeOption({string.Join(",", split)})";
        }

        private bool TryGetAutoCompleteData(IssueField field, out JqlFieldMetadata result)
        {
            result = null;

            // Clause names are tried in order, and the first one with any matching metadata wins.
            foreach (var clauseName in field.ClauseNames)
            {
                result = _autoCompleteData.FirstOrDefault(item =>
                                          {
                                              // For custom fields, a clause name of the form
                                              // cf[...] is matched against CustomId. Every other
                                              // clause name is compared with Value after its
                                              // quotes are trimmed.
                                              if (field.Custom && clauseName.StartsWith("cf[", StringComparison.Ordinal))
                                              {
                                                  return clauseName.Equals(item.CustomId, StringComparison.Ordinal);
                                              }

                                              return item.Value.TrimQuotes().Equals(clauseName, StringComparison.Ordinal);
                                          });

                if (result != null)
                {
                    return true;
                }
            }

            result = null;
            return false;
        }

        private bool TryGetField(string id, out IssueField result)
        {
            if (_issueFieldMap.TryGetValue(id, out result))
            {
                return true;
            }

            // Falls back to a linear, case-sensitive search by display name; the first match is
            // used.
            result = _issueFieldMap.Values.FirstOrDefault(x => id.Equals(x.Name, StringComparison.Ordinal));
            return result != null;
        }
    }
}
