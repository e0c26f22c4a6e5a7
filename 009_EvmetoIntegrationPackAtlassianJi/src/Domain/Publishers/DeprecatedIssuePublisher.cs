/*
 * Turns a raw issue search JSON object into Orchestrator activity output. The constructor captures
 * the "names" and "schema" sections; Publish then walks every issue and, for every key in names,
 * looks up that field's schema type, converts the field's token to a string through GetValue and
 * its helpers, and collects the strings under one output name. Values are gathered per name in a
 * dictionary of lists, so each name is published once as a range holding one value per issue, in
 * issue order. The deployment type decides whether users are reported by account id or by name.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models;
using JiraDeploymentType = Evmeto.IntegrationPack.Atlassian.Jira.Data.JiraDeploymentType;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    /// <summary>
    /// One instance serves one response object; its only entry point is Publish.
    /// </summary>
    public class DeprecatedIssuePublisher : IActivityPublisher
    {
        /// <summary>
        /// The whole search response; Publish reads the paging token, total and issues from it.
        /// </summary>
        private readonly JObject _response;
        /// <summary>
        /// When true, "Total Results" is not published.
        /// </summary>
        private readonly bool _forMonitor;
        /// <summary>
        /// Object mapping each field key to its display name; its properties drive the per-issue
        /// field loop.
        /// </summary>
        private readonly JToken _fieldNames;
        /// <summary>
        /// Object mapping each field key to a schema object with type, items, custom and customId
        /// entries; every lookup expects one match for the key.
        /// </summary>
        private readonly JToken _fieldSchema;
        /// <summary>
        /// Cloud selects accountId and Server selects name for user fields; any other value gives
        /// empty strings for single users and blanks for user arrays.
        /// </summary>
        private readonly JiraDeploymentType _deploymentType;

        public DeprecatedIssuePublisher(JObject response, bool forMonitor, JiraDeploymentType deploymentType)
        {
            _response = response;
            _forMonitor = forMonitor;
            _fieldNames = _response["names"];
            _fieldSchema = _response["schema"];
            _deploymentType = deploymentType;
        }

        /// <summary>
        /// Publishes the page token first, then either a Count of 0 for an empty page or, in order,
        /// Total Results (unless monitoring), one range per collected output name and finally
        /// Count.
        /// </summary>
        public void Publish(IActivityResponse response)
        {
            var pageToken = _response["nextPageToken"];
            // A missing token is published as an empty string, so the output exists on every call.
            response.Publish("Next Page Token", pageToken == null ? string.Empty : (string)pageToken);

            var issues = _response["issues"];
            // An empty issue array publishes only the token and a Count of 0, with no per-field
            // outputs.
            if (!issues.Any())
            {
                response.Publish("Count", 0);
                return;
            }

            if (!_forMonitor)
            {
                response.Publish("Total Results", (string)_response["total"]);
            }

            // SDK always expects output for each item in order, but the schema is not ordered,
            // so need an intermediary dictionary to make this easier
            var output = new Dictionary<string, List<string>>();

            // Each issue adds one value per output name, as long as no two non-custom fields share
            // a display name, which keeps position i of every list tied to issue i.
            foreach (var issue in issues)
            {
                AddOutput(output, "Issue Id", (string)issue["id"]);
                AddOutput(output, "Issue Key", (string)issue["key"]);

                // Loops over names rather than the issue's own fields, so a field missing from an
                // issue still gets an entry.
                foreach (JProperty fieldName in _fieldNames)
                {
                    // Name is the schema name (e.g. customfield_12), Value is the expanded name
                    var fieldKey = fieldName.Name;
                    var fieldValue = fieldName.Value.Value<string>();

                    // A customId entry in the field's schema marks a custom field; Single throws
                    // InvalidOperationException if the schema has no entry for this key.
                    var customId = _fieldSchema
                        .Where(field => ((JProperty)field).Name == fieldKey)
                        .Children().Single()["customId"];


                    // Indexing a missing field yields null, which GetValue treats like a JSON
                    // null.
                    var fieldToken = issue["fields"][fieldKey];
                    var value = GetValue(fieldKey, fieldToken);

                    // A null result, chiefly from a schema type or array item type GetValue does
                    // not handle, falls to the blank branch below.
                    if (value != null)
                    {
                        if (customId == null)
                        {
                            AddOutput(output, fieldValue, value);
                        }
                        else
                        {
                            // A custom field whose display name is shared with another field gets
                            // its key appended; for example, two fields named Team with keys
                            // customfield_10 and customfield_11 publish as "Team (customfield_10)"
                            // and "Team (customfield_11)", while a unique name is used as is.
                            var dupeCount = _fieldNames.Where(field1 => (string)((JProperty)field1).Value == fieldValue).Count();
                            AddOutput(output, dupeCount == 1 ? fieldValue : $"{fieldValue} ({fieldKey})", value);
                        }
                    }
                    else
                    {
                        // If we know nothing about this field, return "" rather than null; this
                        // will make it easier to handle unknown types later on
                        var blankName = customId == null || _fieldNames.Count(field1 => (string)((JProperty)field1).Value == fieldValue) == 1
                            ? fieldValue
                            : $"{fieldValue} ({fieldKey})";
                        // Uses the same naming rule as the non-null branch, so a field keeps one
                        // output name whether or not its value could be read.
                        AddOutput(output, blankName, "");
                    }
                }
            }

            foreach (var outputItem in output)
            {
                // Each name is published once with all of its per-issue values.
                response.PublishRange(outputItem.Key, outputItem.Value);
            }

            // Exactly one Issue Id is added per issue, so this count is the number of issues on
            // the page.
            response.Publish("Count", output["Issue Id"].Count);
        }

        /// <summary>
        /// Reads the field's schema type and turns the token into one display string for that type;
        /// types not listed return null.
        /// </summary>
        private string GetValue(string fieldKey, JToken fieldToken)
        {

            var fieldType = _fieldSchema
                    .Where(field => ((JProperty)field).Name == fieldKey)
                    .Children().Single()["type"].Value<string>();

            switch (fieldType)
            {
                case "option":
                case "string":
                    return GetStringValue(fieldToken);

                // A cascading pick is joined as "parent - child"; for example, value Hardware with
                // child Laptop gives "Hardware - Laptop", and without a child only the parent is
                // returned.
                case "option-with-child":
                    var customValue = GetStringValue(fieldToken);
                    var childValue = GetChildValue(fieldToken);

                    if(!string.IsNullOrEmpty(customValue) && !string.IsNullOrEmpty(childValue))
                    {
                        return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", customValue, childValue);
                    }
                    return customValue;

                case "array":
                    return GetArrayValue(fieldToken, fieldKey, fieldType);

                case "resolution":
                    // A null resolution means the issue is unresolved, so "Unresolved" is returned
                    // instead of an empty string.
                    return fieldToken != null && fieldToken.Type != JTokenType.Null
                        ? (string)fieldToken["name"]
                        : "Unresolved";

                case "status":
                case "group":
                case "account":
                case "project":
                case "version":
                case "issuetype":
                case "priority":
                    return fieldToken != null && fieldToken.Type != JTokenType.Null
                        ? (string)fieldToken["name"]
                        : string.Empty;

                // Cloud reports a user by accountId and Server by name; a null user or any other
                // deployment type gives an empty string.
                case "user":

                    if (_deploymentType == JiraDeploymentType.Cloud && fieldToken != null && fieldToken.Type != JTokenType.Null)
                    {
                        return (string)fieldToken["accountId"];
                    }

                    if (_deploymentType == JiraDeploymentType.Server && fieldToken != null && fieldToken.Type != JTokenType.Null)
                    {
                        return (string)fieldToken["name"];
                    }

                    return string.Empty;

                case "number":
                    // The string cast gives the number's text, e.g. 3.5 becomes "3.5".
                    return fieldToken != null && fieldToken.Type != JTokenType.Null
                        ? (string)fieldToken
                        : string.Empty;

                case "datetime":
                case "date":
                    // Formatted with the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss, with no offset
                    // or fraction.
                    return fieldToken != null && fieldToken.Type != JTokenType.Null
                        ? ((DateTime)fieldToken).ToString("s")
                        : string.Empty;

                case "progress":
                    if (fieldToken != null && fieldToken.Type != JTokenType.Null)
                    {
                        // For example, progress 3600, total 7200 and percent 50 give "Progress:
                        // 3600, Total: 7200, Percent: 50".
                        var progress = (string)fieldToken["progress"];
                        var total = (string)fieldToken["total"];
                        var percent = (string)fieldToken["percent"];

                        return $"Progress: {progress}, Total: {total}, Percent: {percent}";
                    }
                    return string.Empty;

                case "timetracking":
                    if (fieldToken != null && fieldToken.Type != JTokenType.Null)
                    {
                        var originalEstimate = (string)fieldToken["originalEstimate"];
                        var remainingEstimate = (string)fieldToken["remainingEstimate"];

                        return $"Original Estimate: {originalEstimate}, Remaining Estimate: {remainingEstimate}";
                    }
                    return string.Empty;

                case "securitylevel":
                    return fieldToken != null && fieldToken.Type != JTokenType.Null
                        ? (string)fieldToken["name"]
                        : string.Empty;

                case "watches":
                    // Only the watcher count is published, not the watcher list.
                    return fieldToken != null && fieldToken.Type != JTokenType.Null
                        ? (string)fieldToken["watchCount"]
                        : string.Empty;

                case "votes":
                    return fieldToken != null && fieldToken.Type != JTokenType.Null
                        ? (string)fieldToken["votes"]
                        : string.Empty;

                case "sd-customerrequesttype":
                    // The result is empty unless both the field and its requestType are non-null;
                    // in that case the request type's name is returned.
                    if(fieldToken != null && fieldToken.Type != JTokenType.Null)
                    {
                        var requestType = fieldToken["requestType"];
                        if (requestType != null && requestType.Type != JTokenType.Null)
                        {
                            return (string)requestType["name"];
                        }
                    }
                    return string.Empty;

                default:
                    // Returning null rather than empty lets Publish tell unknown types apart;
                    // Publish still outputs an empty string for them.
                    return null;
            }
        }

        /// <summary>
        /// Returns child.value of an object token, or an empty string when the token is not an
        /// object or has no non-null child.
        /// </summary>
        private string GetChildValue(JToken fieldToken)
        {
            var childValue = string.Empty;
            if (fieldToken != null && fieldToken.Type != JTokenType.Null && fieldToken.Type == JTokenType.Object)
            {
                var child = fieldToken["child"];
                if (child != null && child.Type != JTokenType.Null)
                {
                    if (child["value"] != null)
                    {
                        childValue = (string)child["value"];
                    }
                }
            }
            return childValue;
        }

        /// <summary>
        /// An object token yields its name, or its value when it has no name; a scalar is cast
        /// directly; a null or missing token gives an empty string.
        /// </summary>
        private string GetStringValue(JToken fieldToken)
        {
            var fieldValue = string.Empty;
            if (fieldToken != null && fieldToken.Type != JTokenType.Null)
            {
                if (fieldToken.Type == JTokenType.Object)
                {
                    if (fieldToken["name"] != null)
                    {
                        fieldValue = (string)fieldToken["name"];
                    }
                    else if (fieldToken["value"] != null)
                    {
                        fieldValue = (string)fieldToken["value"];
                    }
                }
                else
                {
                    fieldValue = (string)fieldToken;
                }
            }
            return fieldValue;
        }

        /// <summary>
        /// Reads the schema's items type and, if present, its custom type for the key, then joins
        /// the elements by that type; a null token, an unlisted items type or a user array under
        /// another deployment type gives null.
        /// </summary>
        private string GetArrayValue(JToken fieldToken, string fieldKey, string fieldType)
        {
            var schemaItem = _fieldSchema
                .Where(field => ((JProperty)field).Name == fieldKey)
                .Children().Single();

            var arrayType = schemaItem["items"].Value<string>();
            var customType = string.Empty;

            // The custom type is read only when present; it singles out cascading selects among
            // option and string arrays.
            if (schemaItem["custom"] != null)
            {
                customType = _fieldSchema
                .Where(field => ((JProperty)field).Name == fieldKey)
                .Children().Single()["custom"].Value<string>();
            }

            if (fieldToken != null && fieldToken.Type != JTokenType.Null)
            {
                switch (arrayType)
                {
                    case "votes":
                        // Votes and watches read a count from the token itself instead of joining
                        // elements.
                        return (string)fieldToken["votes"];

                    case "user":

                        if(_deploymentType == JiraDeploymentType.Cloud)
                        {
                            return GetArrayAccountIdValue(fieldToken);
                        }

                        if (_deploymentType == JiraDeploymentType.Server)
                        {
                            return GetArrayNameValue(fieldToken);
                        }

                        break;

                    case "group":
                    case "component":
                    case "version":
                        return GetArrayNameValue(fieldToken);

                    case "watches":
                        return (string)fieldToken["watchCount"];

                    case "issuelinks":
                        // Issue links are published as the raw JSON text of the token.
                        return fieldToken.ToString();

                    case "option":
                    case "string":
                        return GetArrayStringValue(fieldToken, customType);

                    case "sd-customerorganization":
                        return GetArrayNameValue(fieldToken);
                }
            }
            return null;
        }

        /// <summary>
        /// Joins each element's name with ", "; for example, components Api and Web give "Api,
        /// Web", and an empty array gives an empty string.
        /// </summary>
        private string GetArrayNameValue(JToken fieldToken)
        {
            var strBuilder = new StringBuilder();

            var first = true;

            foreach (var item in fieldToken)
            {
                if (!first)
                {
                    strBuilder.Append(", ");
                }
                first = false;

                strBuilder.Append((string)item["name"]);
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// Same join as GetArrayNameValue, using each element's accountId.
        /// </summary>
        private string GetArrayAccountIdValue(JToken fieldToken)
        {
            var strBuilder = new StringBuilder();

            var first = true;

            foreach (var item in fieldToken)
            {
                if (!first)
                {
                    strBuilder.Append(", ");
                }
                first = false;

                strBuilder.Append((string)item["accountId"]);
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// Cascading selects combine the token's value and child.value with ", ", e.g. "Hardware,
        /// Laptop"; other arrays join the value of object elements or the text of string elements.
        /// </summary>
        private string GetArrayStringValue(JToken fieldToken, string customType)
        {
            var strBuilder = new StringBuilder();
            var output = string.Empty;

            if (customType == "com.atlassian.jira.plugin.system.customfieldtypes:cascadingselect")
            {
                var value = string.Empty;
                var subValue = string.Empty;
                if (fieldToken["value"] != null)
                {
                    value = (string)fieldToken["value"];
                }
                if (fieldToken["child"] != null && fieldToken["child"]["value"] != null)
                {
                    subValue = (string)fieldToken["child"]["value"];
                }

                output = value + ", " + subValue;
            }
            else
            {
                var first = true;
                foreach (var item in fieldToken)
                {
                    if (!first)
                    {
                        strBuilder.Append(", ");
                    }
                    first = false;

                    if (item.Type == JTokenType.Object)
                    {
                        strBuilder.Append((string)item["value"]);
                    }
                    else if (item.Type == JTokenType.String)
                    {
                        strBuilder.Append((string)item);
                    }
                }

                output = strBuilder.ToString();
            }

            return output;
        }

        /// <summary>
        /// Appends to the list for the name, creating it on first use; repeated calls across issues
        /// build the per-issue list that Publish passes to PublishRange.
        /// </summary>
        private void AddOutput(Dictionary<string, List<string>> output, string name, string value)
        {
            if (output.TryGetValue(name, out var existing))
            {
                existing.Add(value);
                return;
            }

            var list = new List<string> { value };
            output.Add(name, list);
        }
    }
}
