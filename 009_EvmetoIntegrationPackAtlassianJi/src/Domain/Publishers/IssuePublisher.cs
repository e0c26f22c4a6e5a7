/*
 * Flattens a Jira issue search result into column-style outputs: one published list per field
 * name, where the nth entry of each list belongs to the nth issue. The response must contain
 * "issues", "names" (field key to display name) and "schema" (field key to type metadata). The
 * last two are captured at construction and decide which fields are read and how. Publish walks
 * every issue and every named field; GetValue turns each raw field token into a string according
 * to its schema type, and AddOutput appends that string under the output name. The lists are
 * published afterwards, followed by the issue count.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    public class IssuePublisher : IActivityPublisher
    {
        private readonly JObject _response;
        /// <summary>
        /// When true, "Total Results" is not published.
        /// </summary>
        private readonly bool _forMonitor;
        /// <summary>
        /// Object whose properties map field keys to display names. Its property order sets the
        /// order in which fields are read for each issue.
        /// </summary>
        private readonly JToken _fieldNames;
        /// <summary>
        /// Object keyed by field key. Each entry supplies "type", and the code also reads
        /// "customId", "items" for arrays, and the optional "custom".
        /// </summary>
        private readonly JToken _fieldSchema;
        private readonly JiraDeploymentType _deploymentType;

        public IssuePublisher(JObject response, bool forMonitor, JiraDeploymentType deploymentType)
        {
            _response = response;
            _forMonitor = forMonitor;
            _fieldNames = _response["names"];
            _fieldSchema = _response["schema"];
            _deploymentType = deploymentType;
        }

        public void Publish(IActivityResponse response)
        {
            var issues = _response["issues"];
            // An empty issues array publishes only Count = 0, so no field lists are emitted at
            // all.
            if (!issues.Any())
            {
                response.Publish("Count", 0);
                return;
            }

            if (!_forMonitor)
            {
                // Publishes the response's own "total" value, which is independent of how many
                // issues are in the array.
                response.Publish("Total Results", (string)_response["total"]);
            }

            var parsedIssues = new Dictionary<string, List<string>>();

            // Id and key are added first, then one entry for each property of "names". Because an
            // entry is added even when no value can be derived, the lists stay aligned by issue
            // index as long as display names are unique.
            foreach (JToken issue in issues)
            {
                AddOutput(parsedIssues, "Issue Id", (string)issue["id"]);
                AddOutput(parsedIssues, "Issue Key", (string)issue["key"]);

                foreach (var issueField in _fieldNames)
                {
                    var fieldKey = ((JProperty)issueField).Name;
                    var fieldName = ((JProperty)issueField).Value.Value<string>();

                    // Single() requires exactly one schema entry for this key and throws
                    // otherwise. A null customId sends the field down the plain-name branch.
                    var customId = _fieldSchema.Where(sfield => ((JProperty)sfield).Name == fieldKey).Children().Single()["customId"];

                    // A field absent from the issue yields a null token, which each GetValue
                    // branch handles on its own.
                    var issueFieldData = issue["fields"][fieldKey];
                    var value = GetValue(fieldKey, issueFieldData);
                    // GetValue returns null for schema types it does not list, and in some array
                    // cases; those fields are still published as empty strings so the columns stay
                    // aligned.
                    if (value != null)
                    {
                        if (customId == null)
                        {
                            AddOutput(parsedIssues, fieldName, value);
                        }
                        else
                        {
                            // Custom fields can share a display name; when more than one key maps
                            // to this name, the key is appended. For example, two custom fields
                            // both named "Team" with keys A and B publish as "Team (A)" and "Team
                            // (B)", while a name used once stays bare.
                            var matchCount = _fieldNames.Where(field1 => (string)((JProperty)field1).Value == fieldName).Count();
                            AddOutput(parsedIssues, matchCount == 1 ? fieldName : fieldName + " (" + fieldKey + ")", value);
                        }
                    }      
                    else
                    {
                        AddOutput(parsedIssues, fieldName, "");
                    }

                }

            }

            foreach (KeyValuePair<string, List<string>> output in parsedIssues)
            {
                // Each output name is published with its whole list of per-issue values in a
                // single call.
                response.PublishRange(output.Key, output.Value);
            }

            // Count is the number of "Issue Id" entries, which is one per issue processed.
            response.Publish("Count", parsedIssues["Issue Id"].Count);
        }

        /// <summary>
        /// Reads the field's "type" from the schema (the same Single() lookup as Publish) and
        /// converts the token to a string by that type. Most object types yield their "name". A
        /// null or missing token yields an empty string, except for "resolution", which reads
        /// "Unresolved". Unlisted types return null.
        /// </summary>
        private string GetValue(string fieldKey, JToken fieldToken)
        {
            var fieldType = _fieldSchema.Where(field => ((JProperty)field).Name == fieldKey).Children().Single()["type"].Value<string>();

            switch (fieldType)
            {
                case "option":
                case "string":
                    return GetStringValue(fieldToken);
                case "option-with-child":
                    // A cascading option is joined as "parent - child", for example "Hardware -
                    // Laptop". If either part is empty, only the parent is returned.
                    var option = GetStringValue(fieldToken);
                    var optionChild = GetChildValue(fieldToken);
                    if (!String.IsNullOrEmpty(option) && !String.IsNullOrEmpty(optionChild))
                        return String.Format(CultureInfo.InvariantCulture, "{0} - {1}", option, optionChild);
                    else
                        return option;
                case "array":
                    return GetArrayValue(fieldToken, fieldKey, fieldType);
                case "resolution":
                    return fieldToken == null || fieldToken.Type == JTokenType.Null
                      ? "Unresolved"
                      : (string)fieldToken["name"];
                case "status":
                case "group":
                case "account":
                case "project":
                case "version":
                case "issuetype":
                case "priority":
                    return fieldToken == null || fieldToken.Type == JTokenType.Null
                      ? string.Empty
                      : (string)fieldToken["name"];
                case "user":
                    // Cloud identifies users by accountId and Server by name. Any other deployment
                    // type, or a null token, gives an empty string.
                    if (_deploymentType == JiraDeploymentType.Cloud && fieldToken != null && fieldToken.Type != JTokenType.Null)
                        return (string)fieldToken["accountId"];
                    else if (_deploymentType == JiraDeploymentType.Server && fieldToken != null && fieldToken.Type != JTokenType.Null)
                        return (string)fieldToken["name"];
                    else
                        return string.Empty;
                case "number":
                    return fieldToken == null || fieldToken.Type == JTokenType.Null
                        ? string.Empty
                        : (string)fieldToken;
                case "datetime":
                case "date":
                    // The sortable "s" pattern gives yyyy-MM-ddTHH:mm:ss with no fractional
                    // seconds. The cast needs the token to hold a date, or a string that parses as
                    // one.
                    return fieldToken == null || fieldToken.Type == JTokenType.Null
                          ? string.Empty
                          : ((DateTime)fieldToken).ToString("s");
                case "progress":
                    if (fieldToken == null || fieldToken.Type == JTokenType.Null)
                        return string.Empty;

                    var progressProgress = (string)fieldToken["progress"];
                    var progressTotal = (string)fieldToken["total"];
                    var progressPercent = (string)fieldToken["percent"];

                    // For example, progress 3600, total 7200 and percent 50 give "Progress: 3600,
                    // Total: 7200, Percent: 50".
                    return "Progress: " + progressProgress + ", Total: " + progressTotal + ", Percent: " + progressPercent;
                case "timetracking":
                    if (fieldToken == null || fieldToken.Type == JTokenType.Null)
                        return string.Empty;

                    var originalEstimate = (string)fieldToken["originalEstimate"];
                    var remainingEstimate = (string)fieldToken["remainingEstimate"];

                    // The estimates are used as the JSON text, for example "Original Estimate: 2d,
                    // Remaining Estimate: 1d".
                    return "Original Estimate: " + originalEstimate + ", Remaining Estimate: " + remainingEstimate;
                case "securitylevel":
                    return fieldToken == null || fieldToken.Type == JTokenType.Null
                        ? string.Empty
                        : (string)fieldToken["name"];
                case "watches":
                    return  fieldToken == null || fieldToken.Type == JTokenType.Null
                        ? string.Empty
                        : (string)fieldToken["watchCount"];
                case "votes":
                    return fieldToken == null || fieldToken.Type == JTokenType.Null
                        ? string.Empty
                        : (string)fieldToken["votes"];
                case "sd-customerrequesttype":
                    if (fieldToken == null || fieldToken.Type == JTokenType.Null)
                        return string.Empty;

                    // The request type name sits one level down, under "requestType". A null at
                    // either level gives an empty string.
                    var requestType = fieldToken["requestType"];

                    return requestType == null || requestType.Type == JTokenType.Null
                        ? string.Empty
                        : (string)requestType["name"];
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the "value" of the token's "child" object for cascading options. It returns an
        /// empty string when the token is not an object or has no child value.
        /// </summary>
        private string GetChildValue(JToken fieldToken)
        {
            var returnString = string.Empty;
            if (fieldToken != null &&
                fieldToken.Type != JTokenType.Null &&
                fieldToken.Type == JTokenType.Object)
            {
                var fieldTokenChild = fieldToken["child"];
                if (fieldTokenChild != null && fieldTokenChild.Type != JTokenType.Null && fieldTokenChild["value"] != null)
                {
                    returnString = (string)fieldTokenChild["value"];
                }
            }
            return returnString;
        }

        /// <summary>
        /// Objects prefer "name" over "value", scalars are cast directly, and null or missing
        /// tokens give an empty string. For example, {"value":"High"} yields "High", and a bare
        /// "text" yields "text".
        /// </summary>
        private string GetStringValue(JToken fieldToken)
        {
            var returnString = string.Empty;
            if (fieldToken != null && fieldToken.Type != JTokenType.Null)
            {
                if (fieldToken.Type == JTokenType.Object)
                {
                    if (fieldToken["name"] != null)
                    {
                        returnString = (string)fieldToken["name"];
                    }
                    else if (fieldToken["value"] != null)
                    {
                        returnString = (string)fieldToken["value"];
                    }
                }
                else
                {
                    returnString = (string)fieldToken;
                }
            }
            return returnString;
        }

        /// <summary>
        /// Uses the schema's "items" entry to decide how to join the array, and passes the "custom"
        /// type on for string and option arrays. It returns null when the token is null, when the
        /// item type is not listed, and for user items under a deployment type other than Cloud or
        /// Server.
        /// </summary>
        private string GetArrayValue(JToken fieldToken, string fieldKey, string fieldType)
        {
            var fieldSchema = _fieldSchema.Where(field => ((JProperty)field).Name == fieldKey).Children().Single();
            var itemType = fieldSchema["items"].Value<string>();

            var customType = string.Empty;
            if (fieldSchema["custom"] != null)
                customType = fieldSchema["custom"].Value<string>();

            if (fieldToken != null && fieldToken.Type != JTokenType.Null)
            {
                switch (itemType)
                {
                    // Vote and watch items read a count property from the token itself instead of
                    // iterating over it.
                    case "votes":
                        return (string)fieldToken["votes"];

                    case "user":
                        if (_deploymentType == JiraDeploymentType.Cloud)
                        { return GetArrayAccountIdValue(fieldToken); }
                        if (_deploymentType == JiraDeploymentType.Server)
                        { return GetArrayNameValue(fieldToken); }
                        break;

                    case "group":
                    case "component":
                    case "version":
                        return GetArrayNameValue(fieldToken);

                    case "watches":
                        return (string)fieldToken["watchCount"];

                    case "issuelinks":
                        // Issue links are published as the raw JSON text of the array.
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
        /// Joins each element's "name" with ", ". For example, [{name:A},{name:B}] gives "A, B",
        /// and an empty array gives an empty string. The flag puts the separator before every
        /// element except the first.
        /// </summary>
        private string GetArrayNameValue(JToken fieldToken)
        {
            var objStringBuilder = new StringBuilder();
            bool appendSeparator = false;

            foreach (JToken field in fieldToken)
            {
                if (appendSeparator)
                    objStringBuilder.Append(", ");
                appendSeparator = true;
                objStringBuilder.Append((string)field["name"]);
            }

            return objStringBuilder.ToString();
        }

        /// <summary>
        /// Same join as GetArrayNameValue, but over "accountId"; it is used for Cloud user lists.
        /// </summary>
        private string GetArrayAccountIdValue(JToken fieldToken)
        {
            var objStringBuilder = new StringBuilder();
            bool appendSeparator = false;

            foreach (JToken field in fieldToken)
            {
                if (appendSeparator)
                    objStringBuilder.Append(", ");
                appendSeparator = true;
                objStringBuilder.Append((string)field["accountId"]);
            }

            return objStringBuilder.ToString();
        }

        /// <summary>
        /// The cascading-select custom type is read as one object: its "value" and its child's
        /// "value" joined by ", ", for example "Hardware, Laptop", or just ", " when both are
        /// missing. Otherwise array elements are joined with ", ", taking "value" from objects and
        /// the text of strings. Other element types still receive a separator, so ["a",1,"b"] gives
        /// "a, , b".
        /// </summary>
        private string GetArrayStringValue(JToken fieldToken, string customType)
        {
            var objStringBuilder = new StringBuilder();
            var returnString = string.Empty;

            if (customType == @"com.atlassian.jira.plugin.system.customfieldtypes:cascadingselect")
            {
                string option = string.Empty;
                string childOption = string.Empty;

                if (fieldToken["value"] != null)
                {
                    option = (string)fieldToken["value"];
                }
                if (fieldToken["child"] != null && fieldToken["child"]["value"] != null)
                {
                    childOption = (string)fieldToken["child"]["value"];
                }
                returnString = option + ", " + childOption;
            }
            else
            {
                var appendSeparator = false;
                foreach (JToken arrayObject in fieldToken)
                {
                    if (appendSeparator)
                        objStringBuilder.Append(", ");
                    appendSeparator = true;
                    if (arrayObject.Type == JTokenType.Object)
                    {
                        objStringBuilder.Append((string)arrayObject["value"]);
                    }
                    else if (arrayObject.Type == JTokenType.String)
                    {
                        objStringBuilder.Append((string)arrayObject);
                    }
                }
                returnString = objStringBuilder.ToString();
            }

            return returnString;
        }

        /// <summary>
        /// Appends the value to the list stored under the name and creates the list on first use.
        /// Repeated names, whether from several issues or from duplicate display names, accumulate
        /// in call order.
        /// </summary>
        private void AddOutput(Dictionary<string, List<string>> output, string name, string value)
        {
            List<string> values;
            if (output.TryGetValue(name, out values))
            {
                values.Add(value);
            }
            else
            {
                values = new List<string>();
                values.Add(value);
                output.Add(name, values);
            }
        }
    }
}
