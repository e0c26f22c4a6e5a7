/*
 * Turns Orchestrator inputs and filters into Jira REST request bodies as JSON objects. For create
 * and transition requests, CreateFieldsObject matches each field description to an input by
 * display name and passes the string value to AddField, which shapes it by schema type. For search
 * and monitor requests, each filter name is resolved against the jFields array to a clause name,
 * schema type and custom type, and CreateFilterQuery renders one JQL clause per filter; the
 * clauses are joined with AND. Comment and worklog requests carry a visibility object that names a
 * role unless the entry is viewable by all users. The class keeps no state between calls, so its
 * methods can be called in any order.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Evmeto.IntegrationPack.Atlassian.Jira.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Factory
{
    public class RequestFactory
    {
        /// <summary>
        /// Produces {"fields": {...}}. The input collection is flattened to a dictionary keyed by
        /// input name, and ToDictionary throws on a repeated key.
        /// </summary>
        public JObject BuildCreateIssueRequest(IInputCollection inputs, List<FieldInfo> fieldInfo, JiraDeploymentType jiraType)
        {
            var fields = CreateFieldsObject(fieldInfo, inputs.ToDictionary(x => x.Key, x => x.Value), jiraType);
            return new JObject()
            {
                { "fields", fields }
            };
        }

        /// <summary>
        /// Produces {"update": {"comment": [{"add": {"body": comment}}]}, "transition": {"id":
        /// transitionId}, "fields": {...}}. The update section appears only when a comment is
        /// given.
        /// </summary>
        public JObject CreateTransitionIssueRequest(IInputCollection inputs, string comment, string transitionId, List<FieldInfo> fieldInfo, JiraDeploymentType jiraType)
        {
            dynamic request = new JObject();
            // Set comment if exists
            if (!string.IsNullOrEmpty(comment))
            {
                request.update = new JObject();
                dynamic commentRequest = new JObject();
                commentRequest.add = new JObject();
                commentRequest.add.body = comment;
                request.update.comment = new JArray(commentRequest);
            }
            // set transition Id
            request.transition = new JObject();
            // The id goes into the JSON as the given string and is not converted to a number.
            request.transition.id = transitionId;

            // set fields if exist
            var fields = CreateFieldsObject(fieldInfo, inputs.Where(x => x.Key != "Project" && x.Key != "Issue Type").ToDictionary(x => x.Key, x => x.Value), jiraType);
            // The fields object is always present, even when empty. The Project and Issue Type
            // inputs are filtered out first, so they are never sent with a transition.
            request.fields = fields;
            return request;
        }

        /// <summary>
        /// Loops over the field descriptions rather than the inputs. Inputs that match no field are
        /// ignored, and fields with no matching input are left out of the result, so Jira does not
        /// touch them.
        /// </summary>
        private JObject CreateFieldsObject(List<FieldInfo> fieldInfo, IDictionary<string, IRuntimeValue> inputs, JiraDeploymentType jiraType)
        {
            var fields = new JObject();

            foreach (var field in fieldInfo)
            {
                var fieldKey = field.FieldIdOrKey;
                var fieldName = field.Name;

                // A custom field is looked up under "Name (key)" whenever another field shares its
                // display name. For example, with two fields named Team whose keys are
                // customfield_10010 and customfield_10020, the inputs must be "Team
                // (customfield_10010)" and "Team (customfield_10020)".
                if (!string.IsNullOrEmpty(field.Schema.CustomId))
                {
                    // The count covers system fields as well, so a custom field that shares a name
                    // with a system field gets the suffix while the system field keeps the plain
                    // name.
                    var count = fieldInfo.Where(field1 => field1.Name == fieldName).Count();
                    fieldName = count == 1 ? fieldName : $"{fieldName} ({fieldKey})";
                }

                if (inputs.ContainsKey(fieldName))
                {
                    // JObject.Add throws if the same key is added twice, so two descriptions with
                    // the same FieldIdOrKey would stop the request from being built.
                    AddField(fields, field, inputs[fieldName].AsString(), jiraType);
                }
            }

            return fields;
        }

        public JObject BuildGetIssueRequest(IFilterCollection filters, string startAt, string maxResults, JArray jFields)
        {

            var jql = new StringBuilder();
            // This flag keeps " AND " off the first clause. With filters A and B the result is
            // "A-clause AND B-clause".
            bool first = true;
            foreach (var filter in filters)
            {
                if (!first)
                {
                    jql.Append(" AND ");
                }
                first = false;
                string fieldId = string.Empty;

                string fieldType = string.Empty;
                string fieldKey = string.Empty;
                string customType = string.Empty;

                // Get field name & Id for seaching
                Regex regex = new Regex(@".* \((.*)\)");
                // The greedy pattern captures the text inside the last " (...)". "Story Points
                // (customfield_10016)" yields customfield_10016, which is then treated as a field
                // id, not a name.
                System.Text.RegularExpressions.Match match = regex.Match(filter.Name);
                if (match.Success)
                {
                    fieldId = match.Groups[1].Value;
                    GetCustomFieldDetails(jFields, fieldId, out fieldKey, out fieldType, out customType);

                }
                else if (filter.Name == "Issue Key")
                {
                    fieldKey = "issuekey";
                    fieldType = "string";
                }
                else if (filter.Name == "Issue Id")
                {
                    fieldKey = "issue";
                    fieldType = "number";
                }
                else
                {
                    GetFieldDetails(jFields, filter.Name, out fieldKey, out fieldType, out customType);
                }
                jql.Append(CreateFilterQuery(fieldKey, fieldType, customType, filter));
            }

            dynamic request = new JObject();
            // With no filters the JQL stays an empty string.
            request.jql = jql.ToString();

            // startAt and maxResults are sent as JSON strings, and only when given. The expand
            // list asks for the names and schema sections in the response.
            if (!string.IsNullOrEmpty(startAt))
            {
                request.startAt = startAt;
            }

            if (!string.IsNullOrEmpty(maxResults))
            {
                request.maxResults = maxResults;
            }

            request.expand = new JArray()
            {
                "names",
                "schema"
            };

            return request;
        }

        public JObject BuildMonitorIssueRequest(IFilterCollection filters, JArray jFields, DateTime start, DateTime end)
        {

            var jql = new StringBuilder();
            // The window is half-open (>= start, < end), so a window that ends where the next
            // begins does not match the same update twice. The format keeps only minutes, so a
            // start at 10:15:40 is sent as 10:15.
            jql.Append(string.Format("updated >= \"{0}\" AND updated < \"{1}\"", start.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture), end.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture)));
            foreach (var filter in filters)
            {
                // The updated clause always comes first, so every filter is prefixed with " AND ".
                jql.Append(" AND ");

                string fieldId = string.Empty;
                string fieldType = string.Empty;
                string fieldKey = string.Empty;
                string customType = string.Empty;

                // Get field name & Id for seaching
                Regex regex = new Regex(@".* \((.*)\)");
                System.Text.RegularExpressions.Match match = regex.Match(filter.Name);
                if (match.Success)
                {
                    fieldId = match.Groups[1].Value;
                    GetCustomFieldDetails(jFields, fieldId, out fieldKey, out fieldType, out customType);
                }
                else
                {
                    // Here Issue Key and Issue Id get no special case and are looked up by name
                    // like any other field.
                    GetFieldDetails(jFields, filter.Name, out fieldKey, out fieldType, out customType);
                }
                jql.Append(CreateFilterQuery(fieldKey, fieldType, customType, filter));
            }
            // Results come back oldest first, in one page of at most 1000 issues that always
            // starts at 0.
            jql.Append(" ORDER BY created ASC");

            dynamic request = new JObject();
            request.jql = jql.ToString();
            request.startAt = "0";
            request.maxResults = "1000";
            request.expand = new JArray()
            {
                "names",
                "schema"
            };

            return request;
        }

        /// <summary>
        /// The fieldKey parameter holds a field id. Single throws when the id matches no entry in
        /// jFields or more than one.
        /// </summary>
        private void GetCustomFieldDetails(JArray jFields, string fieldKey, out string clauseName, out string fieldType, out string customType)
        {
            var field = jFields.Where(field1 => (string)field1["id"] == fieldKey).Single();
            var clauseNames = field["clauseNames"];
            // The clause name is the field's first clauseNames entry. Without clauseNames it falls
            // back to the cf[...] form: a customId of 10016 gives "cf[10016]".
            clauseName = (clauseNames != null) ?
                jFields.Where(field1 => (string)field1["id"] == fieldKey).Select(field1 => field1["clauseNames"][0].Value<string>()).Single() :
                $"cf[{(string)field["schema"]["customId"]}]";

            fieldType = jFields.Where(field1 => (string)field1["id"] == fieldKey).Select(field1 => field1["schema"]["type"].Value<string>()).Single();
            // schema.custom carries the plugin type string that CreateFilterQuery checks for
            // cascading selects.
            customType = jFields.Where(field1 => (string)field1["id"] == fieldKey).Select(field1 => field1["schema"]["custom"].Value<string>()).Single();
        }

        /// <summary>
        /// Resolves a field by display name. A single match is used as is. When several fields
        /// share the name, the only non-custom one is taken, and Single throws if there are none or
        /// several. A name matching no field leaves field null, and the id lookup below then
        /// throws.
        /// </summary>
        private void GetFieldDetails(JArray jFields, string filterName, out string clauseName, out string fieldType, out string customType)
        {
            JToken field = null;
            var duplicateFields = jFields.Where(field1 => (string)field1["name"] == filterName);
            if (duplicateFields.Count() == 1)
            {
                field = jFields.Where(field1 => (string)field1["name"] == filterName).Single();
            }
            else if (duplicateFields.Count() > 1)
            {
                field = jFields.Where(field1 => (string)field1["name"] == filterName && !((bool)field1["custom"])).Single();
            }
            var fieldKey = field["id"].Value<string>();
            var field2 = jFields.Where(field1 => (string)field1["id"] == fieldKey).Single();
            // Fields without clauseNames get a JQL name here: components becomes component,
            // fixVersions becomes fixVersion, versions becomes affectedVersion, and any other
            // field falls back to its display name.
            if (field2["clauseNames"] != null)
                clauseName = jFields.Where(field1 => (string)field1["id"] == fieldKey).Select(field1 => field1["clauseNames"][0].Value<string>()).Single();
            else if (fieldKey == "components")
                clauseName = "component";
            else if (fieldKey == "fixVersions")
                clauseName = "fixVersion";
            else if (fieldKey == "versions")
                clauseName = "affectedVersion";
            else
                clauseName = (string)field2["name"];

            fieldType = field["schema"]["type"].Value<string>();
            // customType becomes empty both when schema.custom is absent and when it is JSON null,
            // so callers never receive null.
            if (field["schema"]["custom"] != null && field["schema"]["custom"].Type != JTokenType.Null)
            {
                customType = field["schema"]["custom"].Value<string>();
            }
            else
            {
                customType = string.Empty;
            }
        }

        private string CreateFilterQuery(string fieldKey, string fieldType, string customType, IFilterCriteria filter)
        {
            // Array values are split on commas.
            if (fieldType == @"array")
            {
                var arrayQuery = new StringBuilder();
                var values = filter.Value.AsString().Split(',');
                // A cascading select becomes a single clause that uses only the first two values.
                // With key cf[10100], relation Is and value "Europe, France", the result is
                // cf[10100] in cascadeOption(Europe, France). IsntNull adds a leading NOT.
                if (customType == @"com.atlassian.jira.plugin.system.customfieldtypes:cascadingselect")
                {
                    if (filter.Relation == Relation.IsntNull)
                    {
                        arrayQuery.Append("NOT ");
                    }
                    arrayQuery.Append(fieldKey);
                    if (values.Count() == 1)
                    {
                        arrayQuery.Append(string.Format(" in cascadeOption({0})", values[0].Trim()));
                    }
                    else
                    {
                        arrayQuery.Append(string.Format(" in cascadeOption({0}, {1})", values[0].Trim(), values[1].Trim()));
                    }
                }
                else
                {
                    // Every other array gets one clause per value, joined with AND, so with
                    // relation Is and value "a,b" it becomes labels = "a" AND labels = "b". The
                    // AND is placed by comparing each value with the last one. fieldType is still
                    // "array" here, so the inner call quotes each value.
                    var last = values.Last();
                    foreach (var value in values)
                    {
                        arrayQuery.Append(CreateFilterQuery(fieldKey, fieldType, filter.Relation, value.Trim()));
                        if (!value.Equals(last))
                        {
                            arrayQuery.Append(" AND ");
                        }
                    }
                }
                return arrayQuery.ToString();
            }
            else
            {
                return CreateFilterQuery(fieldKey, fieldType, filter.Relation, filter.Value.AsString());
            }
        }

        /// <summary>
        /// Builds "key operator value". A relation not listed in the switch adds no operator at
        /// all.
        /// </summary>
        private string CreateFilterQuery(string fieldKey, string fieldType, Relation relation, string value)
        {
            StringBuilder filter = new StringBuilder();
            filter.Append(fieldKey);
            switch (relation)
            {
                case Relation.AfterTime:
                    filter.Append(" > ");
                    break;
                case Relation.BeforeTime:
                    filter.Append(" < ");
                    break;
                case Relation.Contains:
                    filter.Append(" ~ ");
                    break;
                case Relation.DoesNotContain:
                    filter.Append(" !~ ");
                    break;
                case Relation.Is:
                    // The markers $NULL and $EMPTY are matched regardless of case. They switch the
                    // operator to "is" or "is not", because JQL compares with null or empty only
                    // through those operators.
                    if (value.ToUpper() == "$NULL" || value.ToUpper() == "$EMPTY")
                    {
                        filter.Append(" is ");
                        break;
                    }
                    else
                    {
                        filter.Append(" = ");
                        break;
                    }
                case Relation.IsAfter:
                    filter.Append(" > ");
                    break;
                case Relation.IsAfterOrEqualsTo:
                    filter.Append(" >= ");
                    break;
                case Relation.IsBefore:
                    filter.Append(" < ");
                    break;
                case Relation.IsBeforeOrEqualsTo:
                    filter.Append(" <= ");
                    break;
                case Relation.IsntNull:
                    if (value.ToUpper() == "$NULL" || value.ToUpper() == "$EMPTY")
                    {
                        filter.Append(" is not ");
                        break;
                    }
                    else
                    {
                        filter.Append(" != ");
                        break;
                    }
            }

            // The value is formatted by field type. A datetime is parsed with the current culture
            // and quoted as yyyy-MM-dd HH:mm. A date is unquoted yyyy-MM-dd. A number is copied
            // verbatim.
            switch (fieldType)
            {
                case "datetime":
                    var datetimeFilterValue = DateTime.Parse(value);
                    filter.Append(string.Format("\"{0}\"", datetimeFilterValue.ToString("yyyy-MM-dd HH:mm")));
                    break;
                case "date":
                    var dateFilterValue = DateTime.Parse(value);
                    filter.Append(string.Format("{0}", dateFilterValue.ToString("yyyy-MM-dd")));
                    break;
                case "number":
                    filter.Append(value);
                    break;
                default:
                    // For other types, $NULL or $EMPTY becomes the bare word null, so relation Is
                    // on priority gives "priority is null".
                    if (value.ToUpper() == "$NULL" || value.ToUpper() == "$EMPTY")
                    {
                        filter.Append("null");
                        break;
                    }
                    else
                    {
                        // Backslashes are doubled before quotes are escaped, so the backslashes
                        // added for quotes are not doubled again. The value He said "hi" becomes
                        // "He said \"hi\"".
                        filter.Append("\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
                        break;
                    }
            }
            return filter.ToString();
        }

        /// <summary>
        /// Produces {"body": comment, "visibility": {...}}. The visibility object is always
        /// present. It stays empty for "All Users" or no value. Otherwise viewableBy "Developers"
        /// gives {"type": "role", "value": "Developers"}.
        /// </summary>
        public JObject CreateAddCommentRequest(string comment, string viewableBy)
        {
            dynamic requestData = new JObject();
            requestData.body = comment;

            requestData.visibility = new JObject();
            if (!string.IsNullOrEmpty(viewableBy) && viewableBy != @"All Users")
            {
                requestData.visibility.type = @"role";
                requestData.visibility.value = viewableBy;
            }

            return requestData;
        }

        /// <summary>
        /// Like the comment request, but with timeSpent and a comment, plus the started timestamp.
        /// </summary>
        public JObject CreateWorkLogRequest(string timeSpent, string workDescription, DateTime dateStarted, string viewableBy)
        {
            dynamic requestData = new JObject();
            requestData.timeSpent = timeSpent;
            requestData.comment = workDescription;

            requestData.visibility = new JObject();
            if (!string.IsNullOrEmpty(viewableBy) && viewableBy != @"All Users")
            {
                requestData.visibility.type = @"role";
                requestData.visibility.value = viewableBy;
            }

            string startDateTime = dateStarted.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
            // The zzz offset is written like +02:00. Removing its last colon turns a value ending
            // in T09:30:00.000+02:00 into one ending in T09:30:00.000+0200.
            requestData.started = startDateTime.Remove(startDateTime.LastIndexOf(":"), 1);
            return requestData;
        }

        /// <summary>
        /// Converts one input string into the JSON shape for the field's schema type. A type with
        /// no case here adds nothing. For most types an empty value adds an explicit null, which
        /// clears the field. Timetracking is skipped instead, and group, user and issuelink do no
        /// empty check.
        /// </summary>
        private void AddField(JObject fields, FieldInfo field, string fieldValue, JiraDeploymentType jiraType)
        {

            var fieldKey = field.FieldIdOrKey;
            var fieldtype = field.Schema.Type;

            switch (fieldtype)
            {
                case "option":      // Set
                case "string":      // Set - Labels
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey, null));
                        break;
                    }
                    // When the field lists allowed values, GetAllowedValueId turns the display
                    // text into an id, which is sent as {"id": ...}. Otherwise the string is sent
                    // as is.
                    if (field.AllowedValues != null && field.AllowedValues.Any())
                    {
                        fieldValue = field.GetAllowedValueId(fieldValue);
                        fields.Add(new JProperty(fieldKey, new JObject(new JProperty("id", fieldValue))));
                    }
                    else
                    {
                        fields.Add(new JProperty(fieldKey, fieldValue));
                    }
                    break;

                case "option-with-child":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey, null));
                        break;
                    }
                    AddValueChild(fields, fieldValue, fieldKey);
                    break;

                case "timetracking":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        break;
                    }
                    // The value must have exactly two comma-separated parts. "3w 4d, 2d" gives
                    // originalEstimate "3w 4d" and remainingEstimate " 2d"; the parts are not
                    // trimmed.
                    var times = fieldValue.Split(',');
                    if (times.Length != 2)
                    {
                        throw new ApplicationException($"Invalid field value for {fieldKey}. Valid value is a comma seperated value for original estimate and remaining estimate (ex. 3w 4d 12h, 3w 4d 12h).");
                    }
                    var value = new JObject();
                    value.Add(new JProperty("originalEstimate", times[0]));
                    value.Add(new JProperty("remainingEstimate", times[1]));
                    fields.Add(new JProperty(fieldKey, value));
                    break;

                case "resolution":  // Set Resolution
                case "issuetype":   // Set Issue type
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey, null));
                        break;
                    }
                    // Resolution and issue type are always sent by allowed-value id, never as
                    // plain text.
                    fieldValue = field.GetAllowedValueId(fieldValue);
                    fields.Add(new JProperty(fieldKey, new JObject(new JProperty("id", fieldValue))));
                    break;

                case "array":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey, null));
                        break;
                    }
                    if (field.Schema.Custom == @"com.atlassian.jira.plugin.system.customfieldtypes:cascadingselect")
                    {
                        AddValueChild(fields, fieldValue, fieldKey);
                        break;
                    }
                    // Each trimmed item is turned into a JSON value. Allowed values become id
                    // objects. Users become a name object on Server or an accountId object on
                    // Cloud, and any other deployment type drops the item. Groups become name
                    // objects. Anything else stays a plain string, so "a, b" gives ["a","b"].
                    var arrayValues = fieldValue.Split(',');
                    var arrayItemType = field.Schema.Items;
                    var ja = new JArray();
                    foreach (var arrayValue in arrayValues)
                    {
                        if (field.AllowedValues != null && field.AllowedValues.Any())
                        {
                            var value1 = field.GetAllowedValueId(arrayValue.Trim());
                            ja.Add(new JObject(new JProperty("id", value1)));
                            continue;
                        }
                        if (arrayItemType == @"user")
                        {
                            switch (jiraType)
                            {
                                case JiraDeploymentType.Server:
                                    ja.Add(new JObject(new JProperty("name", arrayValue.Trim())));
                                    continue;
                                case JiraDeploymentType.Cloud:
                                    ja.Add(new JObject(new JProperty("accountId", arrayValue.Trim())));
                                    continue;
                            }
                            continue;
                        }
                        if (arrayItemType == @"group")
                        {
                            ja.Add(new JObject(new JProperty("name", arrayValue.Trim())));
                            continue;
                        }
                        ja.Add(new JValue(arrayValue.Trim()));
                    }
                    fields.Add(new JProperty(fieldKey, ja));
                    break;

                case "group":
                    var v = new JObject();
                    v.Add(new JProperty("name", fieldValue));
                    fields.Add(new JProperty(fieldKey, v));
                    break;

                case "user":    // User
                    // Server identifies a user by name and Cloud by accountId. For any other
                    // deployment type nothing is added.
                    switch (jiraType)
                    {
                        case JiraDeploymentType.Server:
                            fields.Add(new JProperty(fieldKey, new JObject(new JProperty("name", fieldValue))));
                            break;
                        case JiraDeploymentType.Cloud:
                            fields.Add(new JProperty(fieldKey, new JObject(new JProperty("accountId", fieldValue))));
                            break;
                    }
                    break;

                case "project":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey, null));
                        break;
                    }
                    // Input such as "Sales - SLS" is reduced to its key before the allowed-value
                    // id is looked up.
                    fieldValue = field.GetAllowedValueId(GetProjectKey(fieldValue));
                    fields.Add(new JProperty(fieldKey, new JObject(new JProperty("id", fieldValue))));
                    break;

                case "priority":    // Priority
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey, null));
                        break;
                    }
                    fieldValue = field.GetAllowedValueId(fieldValue);
                    fields.Add(new JProperty(fieldKey, new JObject(new JProperty("id", fieldValue))));
                    break;

                case "securitylevel":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey, null));
                        break;
                    }
                    fieldValue = field.GetAllowedValueId(fieldValue);
                    fields.Add(new JProperty(fieldKey, new JObject(new JProperty("id", fieldValue))));
                    break;

                case "date":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey, null));
                        break;
                    }
                    // Parsed with the current culture and sent without a time part.
                    DateTime dateFilterValue = DateTime.Parse(fieldValue);
                    fields.Add(new JProperty(fieldKey, dateFilterValue.ToString("yyyy-MM-dd")));
                    break;

                case "datetime":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey, null));
                        break;
                    }
                    DateTime datetimeFilterValue = DateTime.Parse(fieldValue);
                    string startDateTime = datetimeFilterValue.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
                    // Drops the colon in the offset, in the same way as the worklog started value.
                    startDateTime = startDateTime.Remove(startDateTime.LastIndexOf(":"), 1);
                    fields.Add(new JProperty(fieldKey, startDateTime));
                    break;

                case "number":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey, null));
                        break;
                    }
                    // Parsed as a double-precision number with the current culture.
                    fields.Add(new JProperty(fieldKey, Convert.ToDouble(fieldValue)));
                    break;

                case "version":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey, null));
                        break;
                    }
                    fieldValue = field.GetAllowedValueId(fieldValue);
                    fields.Add(new JProperty(fieldKey, new JObject(new JProperty("id", fieldValue))));
                    break;

                case "issuelink":   // Relates to
                    // A value containing a hyphen, such as ABC-123, is sent as an issue key.
                    // Anything else is sent as an id string.
                    if (fieldValue.Contains("-"))
                    {
                        fields.Add(new JProperty(fieldKey, new JObject(new JProperty("key", fieldValue))));
                        break;
                    }
                    fields.Add(new JProperty(fieldKey, new JObject(new JProperty("id", fieldValue))));
                    break;
            }
        }

        /// <summary>
        /// One part gives {"value": a}. Two parts give {"value": a, "child": {"value": b}}, so
        /// "Europe, France" yields France as the child of Europe. Three or more parts add nothing.
        /// </summary>
        private static void AddValueChild(JObject fields, string fieldValue, string fieldKey)
        {
            var fieldValues = fieldValue.Split(',');
            if (fieldValues.Count() == 1)
            {
                fields.Add(new JProperty(fieldKey, new JObject(new JProperty("value", fieldValues[0].Trim()))));
            }
            else if (fieldValues.Count() == 2)
            {
                var v = new JObject();
                v.Add(new JProperty("value", fieldValues[0].Trim()));
                v.Add(new JProperty("child", new JObject(new JProperty("value", fieldValues[1].Trim()))));
                fields.Add(new JProperty(fieldKey, v));
            }
        }

        /// <summary>
        /// Returns the text after the last " - ", skipping the three separator characters, so
        /// "Sales - Ops - SOP" gives SOP. Without a separator the whole string is returned.
        /// </summary>
        private static string GetProjectKey(string projectName)
        {
            int index = projectName.LastIndexOf(" - ");
            string projectKey;
            if (index == -1)
            {
                projectKey = projectName;
            }
            else
            {
                projectKey = projectName.Substring(index + 3, projectName.Length - (index + 3));
            }
            return projectKey;
        }
    }
}
