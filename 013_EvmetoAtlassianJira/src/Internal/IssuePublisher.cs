using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Core.Internal;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Common.Extensions;
using Newtonsoft.Json.Linq;

namespace Evmeto.Atlassian.Jira.Internal
{
    /// <summary>
    /// Provides display name and data transformation for issue search responses.
    /// </summary>
    public class IssuePublisher
    {
        /// <summary>
        /// Keyed by field id. Only fields that pass IsOutputSupported at construction are stored,
        /// so any id missing here is skipped by MapIssue.
        /// </summary>
        private readonly IDictionary<string, IssueField> _fieldMap = new Dictionary<string, IssueField>();
        /// <summary>
        /// Field id to output property name. A name is unique only when no other supported field
        /// shares it, as decided in the constructor.
        /// </summary>
        private readonly IDictionary<string, string> _fieldNameMap = new Dictionary<string, string>();

        /// <summary>
        /// Gets an issue publisher for the specified fields.
        /// </summary>
        /// <param name="fields">Fields to include in the output.</param>
        public IssuePublisher(IEnumerable<IssueField> fields)
        {
            // Build a map of field id => definition
            foreach (var group in fields.Where(field => field.IsOutputSupported()).GroupBy(x => x.Name, StringComparer.Ordinal))
            {
                // Grouping uses an ordinal comparer, so "Team" and "team" count as different names
                // and both keep their plain names.
                if (group.Count() == 1)
                {
                    var field = group.First();

                    _fieldMap[field.Id] = field;
                    _fieldNameMap[field.Id] = field.Name;
                }
                else
                {
                    // Multiple field ids have the same name, append the id to the display name
                    foreach (var field in group)
                    {
                        _fieldMap[field.Id] = field;
                        // Two supported fields named "Team" with ids customfield_1 and
                        // customfield_2 become "Team (customfield_1)" and "Team (customfield_2)".
                        // This keeps the property names distinct on the output object.
                        _fieldNameMap[field.Id] = field.Name + " (" + field.Id + ")";
                    }
                }
            }
        }

        /// <summary>
        /// Converts issues as returned by the REST API into <see cref="PSObject"/> instances.
        /// </summary>
        /// <param name="items">The issues to convert.</param>
        /// <returns>The converted <see cref="PSObject"/> instances.</returns>
        public IEnumerable<PSObject> MapIssues(IEnumerable<IssueResponse> items)
        {
            return items.Select(this.MapIssue);
        }

        /// <summary>
        /// Converts an issue as returned by the REST API into a <see cref="PSObject"/>.
        /// </summary>
        /// <param name="source">The issue to convert.</param>
        /// <returns>The converted <see cref="PSObject"/>.</returns>
        public PSObject MapIssue(IssueResponse source)
        {
            // A sorted dictionary orders the output properties by name with the default comparer.
            // IssueId and IssueKey are added first, so a field whose display name equals either of
            // them gets its id appended to the name.
            var additionalFields = new SortedDictionary<string, object>
            {
                { "IssueId", source.Id },
                { "IssueKey", source.Key }
            };

            // Only AdditionalFields are walked. A field missing from the map, because it was
            // unsupported or unknown when the publisher was built, is dropped instead of being
            // output under its raw id.
            foreach (var (key, value) in source.Fields.AdditionalFields)
            {
                if (TryGetField(key, out var field) == false || field.IsOutputSupported() == false)
                {
                    // Some fields are excluded from the dynamic values
                    continue;
                }

                var fieldName = GetDisplayName(field);
                if (additionalFields.ContainsKey(fieldName))
                {
                    fieldName = fieldName + " (" + field.Id + ")";
                }

                var outputValue = GetOutputValue(field.Schema, value);
                additionalFields.Add(fieldName, outputValue);
            }

            // SortedDictionary is enumerated in key order, so the object's properties come out
            // alphabetical, except where ToPsObject reorders them.
            return additionalFields.ToPsObject();
        }

        /// <summary>
        /// Attempts to get an issue field by ID.
        /// </summary>
        /// <param name="fieldId">The field ID.</param>
        /// <param name="result">The field.</param>
        /// <returns><see langword="true"/> if the field is found; otherwise, <see langword="false"/>.</returns>
        public bool TryGetField(string fieldId, out IssueField result)
        {
            return this._fieldMap.TryGetValue(fieldId, out result);
        }

        /// <summary>
        /// Gets the output property display name for an issue field.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <returns>The output display name.</returns>
        public string GetDisplayName(IssueField field)
        {
            if (this._fieldNameMap.TryGetValue(field.Id, out var displayName))
            {
                return displayName;
            }

            // Used for a field that was not in the constructor's set, for example one handed in
            // directly by a caller.
            return field.Name;
        }

        /// <summary>
        /// Converts an issue field's value to an output object.
        /// </summary>
        /// <param name="schema">The field's schema.</param>
        /// <param name="value">The value.</param>
        /// <returns>The output value.</returns>
        public object GetOutputValue(FieldSchema schema, object value)
        {
            // Plain CLR values are returned unchanged. Only JSON containers are reshaped using the
            // schema.
            switch (value)
            {
                case null:
                    return null;

                case DateTime dateTime:
                    return dateTime;

                case DateTimeOffset dateTimeOffset:
                    return dateTimeOffset;

                default:
                    // IsPrimitive covers bool, the integer types and double, but not string or
                    // decimal. Those fall through and, unless they are JSON containers, are
                    // returned unchanged at the end.
                    if (value.GetType().IsPrimitive)
                    {
                        return value;
                    }

                    break;
            }

            // Arrays are shaped by the schema's item type, objects by its field type. Any other
            // JToken, such as a JValue, is returned as it is.
            switch (value as JArray)
            {
                case JArray array:
                    return FormatArray(schema.ItemType, array);
            }

            switch (value as JObject)
            {
                case JObject obj:
                    return FormatObject(schema.FieldType, obj);
            }

            return value;
        }

        private static object FormatArray(string itemType, JArray source)
        {
            // An empty or null array always becomes an empty object array, whatever the item type,
            // so callers never get null back for an array field.
            if (source is null || source.Count == 0)
            {
                return Array.Empty<object>();
            }

            switch (itemType)
            {
                case "component":
                    return source.ToObject<JiraComponent[]>();
                case "version":
                    return source.ToObject<JiraVersion[]>();
                case "option":
                    // Each option is reduced to its Value, so ["A","B"] comes out as a string
                    // array rather than as option objects.
                    return source.ToObject<List<OptionResponse>>()?
                        .Select(x => x.Value)
                        .ToArray() ?? Array.Empty<string>();
                case "votes":
                    // A missing vote count becomes 0, so the result has one entry per element.
                    return (source.ToObject<VotesResponse[]>() ?? Array.Empty<VotesResponse>())
                        .Select(x => x.Votes ?? 0)
                        .ToArray();
                case "watches":
                    // This returns a lazy sequence without ToArray, unlike the other cases. It is
                    // evaluated each time it is enumerated.
                    return (source.ToObject<WatcherResponse[]>() ?? Array.Empty<WatcherResponse>())
                        .Select(x => x.WatchCount);
                case "user":
                    return source.ToObject<AtlassianUser[]>();

                case "string":
                    return source.ToObject<string[]>();

                default:
                    // Unknown item types keep the raw JArray so no data is lost.
                    return source;
            }
        }

        /// <summary>
        /// The parameter receives schema.FieldType, the type of the whole field, not an item type.
        /// </summary>
        private static object FormatObject(string itemType, JObject source)
        {
            switch (itemType)
            {
                case "option":
                    // Options are flattened to their ToString text. A null result from
                    // deserialization gives an empty string instead of null.
                    return source.ToObject<OptionResponse>()?.ToString() ?? string.Empty;

                case "option-with-child":
                    return source.ToObject<OptionWithChildResponse>()?.ToString() ?? string.Empty;

                case "user":
                    return source.ToObject<AtlassianUser>();

                case "watches":
                    // A missing watcher or vote object yields 0, so these fields are always
                    // numeric.
                    return source.ToObject<WatcherResponse>()?.WatchCount ?? 0;

                case "votes":
                    return source.ToObject<VotesResponse>()?.Votes ?? 0;

                case "progress":
                    return source.ToObject<ProgressResponse>();

                case "project":
                    return source.ToObject<JiraProject>();

                case "status":
                case "version":
                case "account":
                case "group":
                case "priority":
                case "statusCategory":
                case "component":
                case "issuetype":
                case "resolution":
                case "securitylevel":
                case "sd-customerrequesttype":
                case "sd-customerorganization":
                    // These resources are all reduced to their Name alone. A null result gives an
                    // empty string.
                    return source.ToObject<NamedResource>()?.Name ?? string.Empty;

                default:
                    // Unknown object types become their JSON text, so the output stays a plain
                    // string.
                    return source.ToString();
            }
        }
    }
}
