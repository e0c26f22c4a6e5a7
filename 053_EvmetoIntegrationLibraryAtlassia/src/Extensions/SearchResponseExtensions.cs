/*
 * Turns the issues of a search response into PowerShell objects, one per issue, each holding
 * IssueId, IssueKey and one property per requested field that passes OutputSupported.
 * ToPsObjectList walks issues and fields, GetValue picks a conversion from the schema's Type, and
 * array fields go to GetArrayValue, which picks a helper from the schema's Items and System
 * entries. Each helper reads a small part of the raw JSON token, such as name, value, key or
 * accountId, and returns a string, number, date or small PSObject. The response's Names list only
 * decides whether a field's display name gets its id appended.
 */
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Management.Automation;
using System;
using System.Globalization;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Extensions
{
    public static class SearchResponseExtensions
    {
        /// <summary>
        /// Properties follow the order of fields, after IssueId and IssueKey. A field with no
        /// usable value still gets a property holding null, so every issue object carries the same
        /// property names and the list reads as a table.
        /// </summary>
        public static List<PSObject> ToPsObjectList(this SearchResponse searchResponse, IEnumerable<FieldMeta> fields, DeploymentType deploymentType)
        {
            var issuePsObjects = new List<PSObject>();
            foreach (Issue searchResponseIssue in searchResponse.Issues)
            {
                var issuePsObject = new PSObject();
                issuePsObject.Properties.Add(new PSNoteProperty("IssueId", searchResponseIssue.Id));
                issuePsObject.Properties.Add(new PSNoteProperty("IssueKey", searchResponseIssue.Key));

                foreach (FieldMeta fieldMeta in fields)
                {
                    // Fields that fail OutputSupported produce no property at all, not even a null
                    // one.
                    if (fieldMeta.OutputSupported())
                    {
                        string fieldId = fieldMeta.Id;
                        string fieldName = fieldMeta.Name;
                        string customId = fieldMeta.Schema?.CustomId;

                        // An absent or JSON-null token is passed on as is; GetValue decides what
                        // it becomes, for example "Unresolved" for a resolution field.
                        JToken fieldToken = searchResponseIssue.Fields[fieldId];

                        object fieldValue = GetValue(fieldMeta.Schema, fieldId, fieldToken, deploymentType);

                        if (fieldValue != null)
                        {
                            // Append CustomId suffix to field name if there are more fields with
                            // the same name.
                            // Example: "Sprint" and "Sprint (customfield_10007)"
                            if (customId == null)
                            {
                                issuePsObject.Properties.Add(new PSNoteProperty(fieldName, fieldValue));
                            }
                            else
                            {
                                // Each Names entry is read as a JSON property whose value is a
                                // display name, and the count of entries with this name decides
                                // the suffix. Example: if two entries read "Team", custom field
                                // customfield_2 named Team becomes "Team (customfield_2)", while a
                                // unique name stays "Team". Only custom fields are suffixed, so a
                                // system field keeps its bare name even when a custom field shares
                                // it.
                                int fieldNameCount = searchResponse.Names.Count(field1 => (string)((JProperty)field1).Value == fieldName);

                                issuePsObject.Properties.Add(new PSNoteProperty(fieldNameCount == 1 ? fieldName : fieldName + " (" + fieldId + ")", fieldValue));
                            }
                        }
                        else
                        {
                            // Mirrors the naming rule above so a null value is stored under the
                            // same name it would have had with a value; system fields count as 1
                            // and never take a suffix.
                            int fieldNameCount = customId == null ? 1 : searchResponse.Names.Count(field1 => (string)((JProperty)field1).Value == fieldName);

                            issuePsObject.Properties.Add(new PSNoteProperty(fieldNameCount == 1 ? fieldName : fieldName + " (" + fieldId + ")", null));
                        }
                    }
                }

                issuePsObjects.Add(issuePsObject);
            }

            return issuePsObjects;
        }

        /// <summary>
        /// Returns null when the field has no schema, so such fields always yield a null property.
        /// The result type follows Type: strings for named objects, a boxed float for numbers,
        /// DateTime for dates, an object array for arrays and a PSObject for progress; unlisted
        /// types, and the user, progress and request-type cases that find no data, fall through to
        /// null.
        /// </summary>
        private static object GetValue(Schema fieldSchema, string fieldKey, JToken fieldToken, DeploymentType deploymentType)
        {
            if (fieldSchema == null)
            {
                return null;
            }

            switch (fieldSchema.Type)
            {
                case "option":
                case "string":
                    return GetStringValue(fieldToken);
                // The parent text comes from the token's name or value and the child from
                // child.value. Example: parent "Hardware" with no child returns just "Hardware",
                // and a child whose parent text is empty is dropped.
                case "option-with-child":
                    string mainValue = GetStringValue(fieldToken);
                    string childValue = GetChildValue(fieldToken);

                    if (!string.IsNullOrEmpty(mainValue) && !string.IsNullOrEmpty(childValue))
                    {
                        return string.Format(CultureInfo.InvariantCulture, "{0}, {1}", mainValue, childValue);
                    }

                    return mainValue;

                case "array":
                    return GetArrayValue(fieldSchema, fieldToken, fieldKey, deploymentType);
                // Unlike every other case, a missing or JSON-null resolution yields the text
                // "Unresolved" rather than null.
                case "resolution":
                    return fieldToken != null && fieldToken.Type != JTokenType.Null 
                                    ? (string)fieldToken["name"] 
                                    : "Unresolved";
                case "status":
                case "group":
                case "issuetype":
                case "priority":
                case "project":
                case "version":
                case "account":
                    return fieldToken != null && fieldToken.Type != JTokenType.Null 
                                    ? (string)fieldToken["name"] : null;
                // Users are identified by accountId on Cloud and by name on Server; any other
                // deployment type, or a missing user, yields null.
                case "user":
                    if (deploymentType == DeploymentType.Cloud && fieldToken != null && fieldToken.Type != JTokenType.Null)
                    {
                        return (string)fieldToken["accountId"];
                    }

                    if (deploymentType == DeploymentType.Server && fieldToken != null && fieldToken.Type != JTokenType.Null)
                    {
                        return (string)fieldToken["name"];
                    }

                    break;

                case "number":
                    // (float?)null gives both branches of the conditional a common type; the boxed
                    // result is either a float or null.
                    return fieldToken != null && fieldToken.Type != JTokenType.Null 
                                    ? (float)fieldToken : (float?)null;
                case "datetime":
                case "date":
                    return fieldToken != null && fieldToken.Type != JTokenType.Null 
                                    ? (DateTime)fieldToken : (DateTime?)null;
                // Progress, Total and Percent are each added only when the JSON has that key, so a
                // token with only progress and total gets no Percent member.
                case "progress":
                    if (fieldToken != null && fieldToken.Type != JTokenType.Null)
                    {
                        var progress = new PSObject();

                        if (fieldToken["progress"] != null)
                        {
                            progress.Members.Add(new PSNoteProperty("Progress", (float)fieldToken["progress"]));
                        }

                        if (fieldToken["total"] != null)
                        {
                            progress.Members.Add(new PSNoteProperty("Total", (float)fieldToken["total"]));
                        }

                        if (fieldToken["percent"] != null)
                        {
                            progress.Members.Add(new PSNoteProperty("Percent", (float)fieldToken["percent"]));
                        }

                        return progress;
                    }

                    break;
                case "securitylevel":
                    return fieldToken != null && fieldToken.Type != JTokenType.Null 
                                    ? (string)fieldToken["name"] : null;
                // Watches and votes yield only the count, converted to text; for example a
                // watchCount of 3 becomes "3".
                case "watches":
                    return fieldToken != null && fieldToken.Type != JTokenType.Null 
                                    ? (string)fieldToken["watchCount"] : null;
                case "votes":
                    return fieldToken != null && fieldToken.Type != JTokenType.Null 
                                    ? (string)fieldToken["votes"] : null;
                // The request type's name sits one level down under requestType; a missing token
                // or a missing requestType gives null.
                case "sd-customerrequesttype":
                    if (fieldToken != null && fieldToken.Type != JTokenType.Null)
                    {
                        // ReSharper disable once PossibleNullReferenceException
                        JToken requestTypeToken = fieldToken["requestType"];
                        if (requestTypeToken != null && requestTypeToken.Type != JTokenType.Null)
                        {
                            return (string)requestTypeToken["name"];
                        }
                    }

                    break;
            }

            return null;
        }

        /// <summary>
        /// Get the child token value, if present.
        /// Used with option-with-child fields; example output:
        /// "Option 1, Child option 2"
        /// </summary>
        /// <param name="fieldToken"></param>
        /// <returns></returns>
        private static string GetChildValue(JToken fieldToken)
        {
            string childValue = null;

            if (fieldToken != null && fieldToken.Type != JTokenType.Null)
            {
                // Only an object token can carry a child; a string or other primitive token yields
                // null.
                if (fieldToken.Type == JTokenType.Object)
                {
                    JToken childToken = fieldToken["child"];
                    if (childToken != null && childToken.Type != JTokenType.Null)
                    {
                        if (childToken["value"] != null)
                        {
                            childValue = (string) childToken["value"];
                        }
                    }
                }
            }

            return childValue;
        }

        /// <summary>
        /// An object token yields its name, or its value when name is absent, and null when it has
        /// neither; a primitive token is converted directly, so a number becomes its text. Example:
        /// {"value":"High"} returns "High".
        /// </summary>
        private static string GetStringValue(JToken fieldToken)
        {
            string returnVal = null;
            if (fieldToken != null)
            {
                if (fieldToken.Type != JTokenType.Null)
                {
                    if (fieldToken.Type == JTokenType.Object)
                    {
                        if (fieldToken["name"] != null)
                        {
                            returnVal = (string) fieldToken["name"];
                        }
                        else if (fieldToken["value"] != null)
                        {
                            returnVal = (string) fieldToken["value"];
                        }
                    }
                    else
                    {
                        returnVal = (string) fieldToken;
                    }
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Checks the whole token is present and not JSON null, then chooses a helper from Items,
        /// the element type; unlisted element types, or user arrays on another deployment type,
        /// return null.
        /// </summary>
        private static object[] GetArrayValue(Schema fieldSchema, JToken fieldToken, string fieldKey, DeploymentType deploymentType)
        {
            string schemaType = fieldSchema.Items;
            string systemType = fieldSchema.System;

            if (fieldToken != null && fieldToken.Type != JTokenType.Null)
            {
                switch (schemaType)
                {
                    case "user":
                        if (deploymentType == DeploymentType.Cloud)
                        {
                            return GetArrayAccountIdValue(fieldToken);
                        }

                        if (deploymentType == DeploymentType.Server)
                        {
                            return GetArrayNameValue(fieldToken);
                        }

                        break;
                    case "component":
                    case "group":
                    case "version":
                        return GetArrayNameValue(fieldToken);
                    case "issuelinks":
                        // Passes System so GetArrayIssuelinksValue can tell link lists from
                        // sub-task lists.
                        return GetArrayIssuelinksValue(fieldToken, systemType);
                    case "option":
                    case "string":
                        return GetArrayStringValue(fieldToken);
                    case "sd-customerorganization":
                        return GetArrayNameValue(fieldToken);
                }
            }

            return null;
        }

        private static object[] GetArrayNameValue(JToken fieldToken)
        {
            // Each element's name becomes one entry; an element without a name gives a null entry,
            // so the result has one entry per element.
            return fieldToken.Select(jToken => (string)jToken["name"]).Cast<object>().ToArray();
        }

        /// <summary>
        /// Same shape as GetArrayNameValue but reads accountId, the user identifier used on Cloud.
        /// </summary>
        private static object[] GetArrayAccountIdValue(JToken fieldToken)
        {
            var returnList = new List<object>();
            foreach (JToken jToken in fieldToken)
            {
                returnList.Add((string) jToken["accountId"]);
            }

            return returnList.ToArray();
        }

        /// <summary>
        /// Object elements contribute their value and string elements themselves; elements of any
        /// other type are skipped, so the result can be shorter than the source. Example: ["a",
        /// {"value":"b"}, 5] gives ["a", "b"].
        /// </summary>
        private static object[] GetArrayStringValue(JToken fieldToken)
        {
            var returnList = new List<object>();
            foreach (JToken jToken in fieldToken)
            {
                switch (jToken.Type)
                {
                    case JTokenType.Object:
                        returnList.Add((string) jToken["value"]);
                        break;
                    case JTokenType.String:
                        returnList.Add((string) jToken);
                        break;
                }
            }

            return returnList.ToArray();
        }

        private static object[] GetArrayIssuelinksValue(JToken fieldToken, string systemType)
        {
            //Different system fields have json then need to cast properly i.e. subtask vs. issuelinks
            switch (systemType)
            {
                // Each link becomes a PSObject with the link type's Inward and Outward labels,
                // plus InwardIssue or OutwardIssue holding the key of each linked issue that is
                // present.
                case "issuelinks":
                    var returnList = new List<object>();

                    foreach (JToken jToken in fieldToken)
                    {
                        var linksPsObject = new PSObject();

                        if (jToken["type"]["inward"] != null)
                        {
                            linksPsObject.Members.Add(new PSNoteProperty("Inward", (string) jToken["type"]["inward"]));
                        }

                        if (jToken["type"]["outward"] != null)
                        {
                            linksPsObject.Members.Add(new PSNoteProperty("Outward", (string) jToken["type"]["outward"]));
                        }

                        if (jToken["outwardIssue"] != null)
                        {
                            linksPsObject.Members.Add(new PSNoteProperty("OutwardIssue", (string) jToken["outwardIssue"]["key"]));
                        }

                        if (jToken["inwardIssue"] != null)
                        {
                            linksPsObject.Members.Add(new PSNoteProperty("InwardIssue", (string) jToken["inwardIssue"]["key"]));
                        }

                        returnList.Add(linksPsObject);
                    }

                    return returnList.ToArray();

                // Sub-tasks yield only their issue keys; any other System value returns null.
                case "subtasks":
                    return fieldToken.Select(jToken => (string)jToken["key"]).Cast<object>().ToArray();
            }

            return null;
        }
    }
}
