/*
 * Builds the JSON bodies and JQL strings that the integration pack sends to Jira, starting from
 * Orchestrator inputs and Jira field metadata. Create and transition requests both go through
 * CreateFieldsObject, which walks the metadata, finds each field's input by display name and
 * passes the string value to AddField. AddField shapes that value by schema type and, for users,
 * by deployment type. The monitor builders put an optional base JQL inside a time window, and the
 * comment and work log builders add a role visibility block. The class has no fields, so calls do
 * not depend on one another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models;
using Evmeto.IntegrationPack.Atlassian.Jira.Extensions;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain
{
    public class RequestFactory
    {
        /// <summary>
        /// Produces {"fields": {...}} for issue creation, passing every input, including Project
        /// and Issue Type, to the field matcher. Inputs whose names match no metadata entry are
        /// dropped.
        /// </summary>
        public JObject BuildCreateIssueRequest(IInputCollection inputs, List<FieldCreateMetadata> fieldInfo, JiraDeploymentType jiraType)
        {
            var fields = CreateFieldsObject(fieldInfo, inputs.ToDictionary(x => x.Key, x => x.Value), jiraType);

            var req = new JObject
            {
                { "fields", fields }
            };

            return req;
        }

        /// <summary>
        /// Produces {"update": {"comment": [{"add": {"body": ...}}]}, "transition": {"id": ...},
        /// "fields": {...}}. The update section appears only when a comment is given.
        /// </summary>
        public JObject CreateTransitionIssueRequest(IInputCollection inputs, string comment, string transitionId, List<FieldCreateMetadata> fieldInfo, JiraDeploymentType jiraType)
        {
            // This dynamic JObject is the whole request root, not only the "update" section.
            // Assigning a string to a dynamic member stores it as a JSON string value.
            dynamic update = new JObject();
            if (!string.IsNullOrEmpty(comment))
            {
                update.update = new JObject();
                dynamic commentNode = new JObject();
                commentNode.add = new JObject();
                commentNode.add.body = comment;

                // Jira takes update operations as an array, so the single add operation is wrapped
                // in a one-element JArray.
                update.update.comment = new JArray(commentNode);
            }

            update.transition = new JObject();
            update.transition.id = transitionId;

            // Project and Issue Type are removed before matching, so those fields are never sent
            // in a transition even when the metadata lists them.
            var fields = CreateFieldsObject(fieldInfo, inputs
                .Where(x => x.Key != "Project" && x.Key != "Issue Type")
                .ToDictionary(x => x.Key, x => x.Value), jiraType);

            update.fields = fields;

            return update;
        }

        /// <summary>
        /// Iterates the metadata rather than the inputs, so output order follows fieldInfo. A field
        /// with no matching input is left out entirely, while a matching input with an empty value
        /// still reaches AddField, which for most types adds the key anyway.
        /// </summary>
        private JObject CreateFieldsObject(List<FieldCreateMetadata> fieldInfo, IDictionary<string, IRuntimeValue> inputs, JiraDeploymentType jiraType)
        {
            var fields = new JObject();
            foreach (var field in fieldInfo)
            {
                var fieldKey = field.FieldIdOrKey;
                var fieldName = field.Name;

                if (field.Schema.CustomId != null)
                {
                    // If there are other fields with the same name, then this one is a custom field. In this
                    // case, users will have distinguished it by adding the (customfield_XXXX) to the display
                    // name in Service Manager to distinguish it. Jira's Create Issue metadata call returns
                    // WITHOUT this information, so the key would be customfield_XXXX, but the display name
                    // will not have the 'reminder'. So, need to do be careful in trying to match.
                    var duplicateCount = fieldInfo.Where(field1 => field1.Name == fieldName).Count();

                    // Duplicates are counted across all fields with the same name, custom or not.
                    // For example, if two custom fields are named "Team" with keys
                    // customfield_10010 and customfield_10020, the inputs must be named "Team
                    // (customfield_10010)" and "Team (customfield_10020)". A unique custom name is
                    // matched as is.
                    fieldName = (duplicateCount == 1) ? fieldName : fieldName + " (" + fieldKey + ")";
                }

                if (inputs.ContainsKey(fieldName))
                {
                    // The runtime value is always read as a string, and AddField parses it per
                    // type.
                    AddField(fields, field, inputs[fieldName].AsString(), jiraType);
                }
            }

            return fields;
        }

        /// <summary>
        /// A new QueryBuilder is made for each call from the given fields, and the filter-to-JQL
        /// translation happens there.
        /// </summary>
        public string BuildQueryString(IFilterCollection filters, ICollection<IssueField> fields)
        {
            var queryBuilder = new QueryBuilder(fields);
            return queryBuilder.BuildQuery(filters);
        }

        /// <summary>
        /// The format keeps only minutes, so a start of 10:05:40 and an end of 10:10:00 give
        /// created &gt;= "… 10:05" AND created &lt; "… 10:10". The lower bound is inclusive and the
        /// upper bound exclusive, so back-to-back windows neither overlap nor leave gaps.
        /// </summary>
        public string BuildMonitorCreatedQuery(string baseQuery, IList<IssueField> fields, DateTime start, DateTime end)
        {
            var builder = new StringBuilder();

            // Query by createdDate is a direct comparison to the 'created' field. The Trigger provides an inclusive 'Start'
            // time, so we need to force that in the JQL. As there's no non-inclusive option, we use the next 'tick'
            // of the trigger as the 'end'.
            builder.Append($"created >= \"{start:yyyy-MM-dd HH:mm}\" AND created < \"{end:yyyy-MM-dd HH:mm}\"");

            if (!string.IsNullOrEmpty(baseQuery))
            {
                // The base query goes in parentheses so that an OR inside it cannot escape the
                // time window through operator precedence.
                builder.Append(" AND (" + baseQuery + ")");
            }

            builder.Append(" ORDER BY created ASC");

            return builder.ToString();
        }
        /// <summary>
        /// Same window logic as BuildMonitorCreatedQuery, but it filters on the updated field.
        /// Results are still sorted by creation time.
        /// </summary>
        public string BuildMonitorQuery(string baseQuery, IList<IssueField> fields, DateTime start, DateTime end)
        {
            var builder = new StringBuilder();

            builder.Append($"updated >= \"{start:yyyy-MM-dd HH:mm}\" AND updated < \"{end:yyyy-MM-dd HH:mm}\"");

            if (!string.IsNullOrEmpty(baseQuery))
            {
                builder.Append(" AND (" + baseQuery + ")");
            }

            builder.Append(" ORDER BY created ASC");

            return builder.ToString();
        }

        /// <summary>
        /// The visibility object is always present. It stays empty for a missing viewableBy or "All
        /// Users", and otherwise restricts the comment to the named project role.
        /// </summary>
        public JObject CreateAddCommentRequest(string comment, string viewableBy)
        {
            dynamic req = new JObject();

            req.body = comment;

            req.visibility = new JObject();

            if (!string.IsNullOrEmpty(viewableBy) && viewableBy != "All Users")
            {
                req.visibility.type = "role";
                req.visibility.value = viewableBy;
            }

            return req;
        }
        /// <summary>
        /// timeSpent and the description go to Jira unchanged. Visibility follows the same role
        /// rule as CreateAddCommentRequest.
        /// </summary>
        public JObject CreateWorkLogRequest(string timeSpent, string workDescription, DateTime dateStarted,string viewableBy)
        {
            dynamic req = new JObject();
            req.timeSpent = timeSpent;

            req.comment = workDescription;

            req.visibility = new JObject();

            if (!string.IsNullOrEmpty(viewableBy) && viewableBy != "All Users")
            {
                req.visibility.type = "role";
                req.visibility.value = viewableBy;
            }

            var dateFormatted = dateStarted.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
            // The zzz specifier renders the local machine's offset as "+02:00". Removing the last
            // colon turns it into "+0200", giving for example "…T14:30:00.000+0200". The last
            // colon is always inside the offset, so the time part keeps its colons.
            req.started = dateFormatted.Remove(dateFormatted.LastIndexOf(":"), 1);

            return req;
        }

        /// <summary>
        /// Chooses the JSON shape from Schema.Type. Schema types not listed here fall to the
        /// default case and add nothing. For most listed types an empty value still adds the key,
        /// so the field is sent rather than omitted.
        /// </summary>
        private void AddField(JObject fields, FieldCreateMetadata field, string fieldValue, JiraDeploymentType jiraType)
        {
            var fieldKey = field.FieldIdOrKey;
            var fieldType = field.Schema.Type;

            switch (fieldType)
            {
                case "option":
                case "string":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey));
                    }
                    else
                    {
                        // With allowed values, the readable input is mapped to its ID and sent as
                        // {"id": …}. Without them, the text goes as a plain string.
                        if (field.AllowedValues != null && field.AllowedValues.Any())
                        {
                            // If it has allowed values, user has provided a readable value and we need to convert this into the relevant ID
                            fieldValue = field.GetAllowedValueId(fieldValue);
                            fields.Add(new JProperty(fieldKey, new JObject(new JProperty("id", fieldValue))));
                        }
                        else
                        {
                            fields.Add(new JProperty(fieldKey, fieldValue));
                        }
                    }
                    break;

                case "option-with-child":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey));
                    }
                    else
                    {
                        AddValueChild(fields, fieldValue, fieldKey);
                    }
                    break;

                case "timetracking":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        break;
                    }

                    // Exactly two comma-separated parts are needed, and neither part is trimmed.
                    // For example, "3w 4d 12h, 2d" sets originalEstimate to "3w 4d 12h" and
                    // remainingEstimate to " 2d".
                    var timeTracking = fieldValue.Split(',');
                    if (timeTracking.Length != 2)
                    {
                        throw new ApplicationException($"Invalid field value for {fieldKey}. Valid value is a comma seperated value for original estimate and remaining estimate (ex. 3w 4d 12h, 3w 4d 12h).");
                    }

                    var tracking = new JObject
                    {
                        new JProperty("originalEstimate", timeTracking[0]),
                        new JProperty("remainingEstimate", timeTracking[1])
                    };
                    fields.Add(new JProperty(fieldKey, tracking));
                    break;

                case "resolution":
                case "issuetype":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey));
                    }
                    else
                    {
                        // If it has allowed values, user has provided a readable value and we need to convert this into the relevant ID
                        fieldValue = field.GetAllowedValueId(fieldValue);

                        fields.Add(new JProperty(fieldKey, new JObject(new JProperty("id", fieldValue))));
                    }
                    break;

                case "array":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey));
                    }
                    else
                    {
                        // Cascading selects are array-typed in the metadata but take the
                        // parent/child object that AddValueChild builds, not a list.
                        if (field.Schema.Custom == "com.atlassian.jira.plugin.system.customfieldtypes:cascadingselect")
                        {
                            AddValueChild(fields, fieldValue, fieldKey);
                        }
                        else
                        {
                            // Each comma-separated element is trimmed. For example, "a, b" on a
                            // plain item type gives ["a","b"], and "u1, u2" on user items under
                            // Cloud gives [{"accountId":"u1"},{"accountId":"u2"}].
                            var fieldValues = fieldValue.Split(',');
                            var fieldType2 = field.Schema.Items;
                            var valueArray = new JArray();

                            foreach (var value in fieldValues)
                            {
                                // The allowed-values test depends only on the field, so every
                                // element takes the same branch. Each element is then mapped to
                                // its own ID.
                                if (field.AllowedValues != null && field.AllowedValues.Any())
                                {
                                    // If it has allowed values, user has provided a readable value and we need to convert this into the relevant ID
                                    var valueId = field.GetAllowedValueId(value.Trim());
                                    valueArray.Add(new JObject(new JProperty("id", valueId)));
                                }
                                else
                                {
                                    switch (fieldType2)
                                    {
                                        case "user":
                                            // With a deployment type other than Server or Cloud,
                                            // user elements are skipped, and the array can end up
                                            // empty.
                                            switch (jiraType)
                                            {
                                                case JiraDeploymentType.Server:
                                                    valueArray.Add(new JObject(new JProperty("name", value.Trim())));
                                                    break;
                                                case JiraDeploymentType.Cloud:
                                                    valueArray.Add(new JObject(new JProperty("accountId", value.Trim())));
                                                    break;
                                            }
                                            break;
                                        case "group":
                                            valueArray.Add(new JObject(new JProperty("name", value.Trim())));
                                            break;
                                        default:
                                            valueArray.Add(new JValue(value.Trim()));
                                            break;
                                    }
                                }
                            }
                            fields.Add(new JProperty(fieldKey, valueArray));
                        }
                    }
                    break;

                case "group":
                    // Group and user fields are written without an empty-value check, so an empty
                    // input becomes an empty name or accountId.
                    fields.Add(new JProperty(fieldKey, new JObject(new JProperty("name", fieldValue))));
                    break;
                case "user":
                    // Server identifies users by name and Cloud by accountId. Any other deployment
                    // type adds nothing for this field.
                    switch (jiraType)
                    {
                        case JiraDeploymentType.Server:
                            fields.Add(new JProperty(fieldKey, new JObject(new JProperty("name", fieldValue))));
                            break;
                        case JiraDeploymentType.Cloud:
                            fields.Add(new JProperty(fieldKey, new JObject(new JProperty("accountId", fieldValue))));
                            break;
                        default:
                            break;
                    }
                    break;
                case "project":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey));
                    }
                    else
                    {
                        // If it has allowed values, user has provided a readable value and we need to convert this into the relevant ID
                        fieldValue = field.GetAllowedValueId(GetProjectKey(fieldValue));

                        fields.Add(new JProperty(fieldKey, new JObject(new JProperty("id", fieldValue))));
                    }
                    break;

                case "priority":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey));
                    }
                    else
                    {
                        // If it has allowed values, user has provided a readable value and we need to convert this into the relevant ID
                        fieldValue = field.GetAllowedValueId(fieldValue);

                        fields.Add(new JProperty(fieldKey, new JObject(new JProperty("id", fieldValue))));
                    }
                    break;

                case "securitylevel":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey));
                    }
                    else
                    {
                        // If it has allowed values, user has provided a readable value and we need to convert this into the relevant ID
                        fieldValue = field.GetAllowedValueId(fieldValue);

                        fields.Add(new JProperty(fieldKey, new JObject(new JProperty("id", fieldValue))));
                    }
                    break;

                case "date":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey));
                    }
                    else
                    {
                        // DateTime.Parse uses the current culture and throws on text it cannot
                        // read. Only the date part is kept.
                        var parsedDate = DateTime.Parse(fieldValue);
                        fields.Add(new JProperty(fieldKey, parsedDate.ToString("yyyy-MM-dd")));
                    }
                    break;

                case "datetime":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey));
                    }
                    else
                    {
                        var parsedDate = DateTime.Parse(fieldValue);
                        // Same offset handling as the work log start time: "+01:00" becomes
                        // "+0100".
                        var dateFormatted = parsedDate.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
                        dateFormatted = dateFormatted.Remove(dateFormatted.LastIndexOf(":"), 1);

                        fields.Add(new JProperty(fieldKey, dateFormatted));
                    }
                    break;

                case "number":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey));
                    }
                    else
                    {
                        // The value is parsed as a double with the current culture. Values with
                        // more than about fifteen significant digits lose precision.
                        fields.Add(new JProperty(fieldKey, Convert.ToDouble(fieldValue)));
                    }
                    break;

                case "version":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        fields.Add(new JProperty(fieldKey));
                    }
                    else
                    {
                        // If it has allowed values, user has provided a readable value and we need to convert this into the relevant ID
                        fieldValue = field.GetAllowedValueId(fieldValue);

                        fields.Add(new JProperty(fieldKey, new JObject(new JProperty("id", fieldValue))));
                    }
                    break;

                case "issuelink":
                    // Any hyphen counts as an issue key. For example, "ABC-123" is sent as
                    // {"key":"ABC-123"}, while "10001" is sent as {"id":"10001"}.
                    if (fieldValue.Contains("-"))
                    {
                        fields.Add(new JProperty(fieldKey, new JObject(new JProperty("key", fieldValue))));
                    }
                    else
                    {
                        fields.Add(new JProperty(fieldKey, new JObject(new JProperty("id", fieldValue))));
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// "Europe" gives {"value":"Europe"}, and "Europe, France" gives
        /// {"value":"Europe","child":{"value":"France"}}. Three or more parts add nothing, so the
        /// field is left out of the request.
        /// </summary>
        private static void AddValueChild(JObject fields, string fieldValue, string fieldKey)
        {
            var fieldValues = fieldValue.Split(',');

            if (fieldValues.Count() == 1)
            {
                fields.Add(new JProperty(fieldKey, new JObject(new JProperty("value", fieldValues[0].Trim()))));
            }
            else
            {
                if (fieldValues.Count() == 2)
                {
                    var valueOptions = new JObject
                    {
                        new JProperty("value", fieldValues[0].Trim()),
                        new JProperty("child", new JObject(new JProperty("value", fieldValues[1].Trim())))
                    };
                    fields.Add(new JProperty(fieldKey, valueOptions));
                }
            }
        }

        /// <summary>
        /// The last " - " is used, so "My - Project - MP" yields "MP", and text without the
        /// separator is returned whole.
        /// </summary>
        private static string GetProjectKey(string projectName)
        {
            // If you add a project in jira, it may add the name like "TestProject - TP". We need just the Key
            var SpaceDash = projectName.LastIndexOf(" - ");
            // For "TestProject - TP", SpaceDash is 11, the key starts at 14, and its length is 16
            // - 14 = 2, giving "TP".
            var projectKey = (SpaceDash == -1) ? projectName : projectName.Substring(SpaceDash + 3, projectName.Length - (SpaceDash + 3));
            return projectKey;
        }
    }
}
