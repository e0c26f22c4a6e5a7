using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Domain
{
    /// <summary>
    /// Static helpers that turn caller values into compact JSON bodies for the tracker's web API.
    /// Each method returns the serialized string without sending anything.
    /// </summary>
    public static class RequestFactory
    {
        /// <summary>
        ///     Builds a webservice request for a jira "Update" operation. You can only update valid fields, which at time of
        ///     writing are: comment, labels, description, environment, summary and any custom fields supported by the entity's
        ///     "editmeta".
        /// </summary>
        /// <param name="values">Any values that need updating. The field type is validated when the request is constructed.</param>
        /// <param name="fields">The discovered fields, including type information and whether or not they can be changed</param>
        /// <param name="deploymentType">
        ///     The deployment type. 
        ///     Cloud implements newer functionality relating to notifications, which is not (at time of writing) supported by
        ///     the open-source jira deployment.
        /// </param>
        /// <exception cref="System.ApplicationException">
        ///     Thrown when field labels cannot be identified, or when the field
        ///     type cannot be identified and it cannot be built to a C# simple type.
        /// </exception>
        public static string BuildCreateOrEditIssueRequest(IDictionary<string, object> values,
            IDictionary<string, FieldMeta> fields, DeploymentType deploymentType)
        {
            // The body holds only a "fields" object, so create and edit share this builder.
            // Unknown field keys throw before any JSON is returned.
            dynamic agileNotificationsUpdate = new Newtonsoft.Json.Linq.JObject();

            //Set Jira fields
            agileNotificationsUpdate.fields = BuildFieldsObject(values, fields, deploymentType);

            //Serialize to JSON string
            return agileNotificationsUpdate.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        ///     Builds the transition issue request.
        /// </summary>
        /// <param name="transitionId">The transition identifier.</param>
        /// <param name="comment">The comment might be null for some.</param>
        /// <param name="values">Any values that need updating. The field type is validated when the request is constructed.</param>
        /// <param name="fields">The discovered fields, including type information and whether or not they can be changed</param>
        /// <param name="deploymentType">
        ///     The deployment type. 
        ///     Cloud implements newer functionality relating to notifications, which is not (at time of writing) supported by
        ///     the open-source jira deployment.
        /// </param>
        public static string BuildTransitionIssueRequest(
            string transitionId,
            string comment,
            string commentViewableBy,
            IDictionary<string, object> values,
            IDictionary<string, FieldMeta> fields,
            DeploymentType deploymentType)
        {
            dynamic transitionIssueRequest = new Newtonsoft.Json.Linq.JObject();

            // Create comment related object
            if (!string.IsNullOrEmpty(comment))
            {
                // "update" is only added when a comment is given; with a null or empty comment the
                // body carries just the transition and fields.
                transitionIssueRequest.update = new Newtonsoft.Json.Linq.JObject();
                dynamic comments = new Newtonsoft.Json.Linq.JObject();
                comments.add = new Newtonsoft.Json.Linq.JObject();
                comments.add.body = comment;

                if (!string.IsNullOrEmpty(commentViewableBy))
                {
                    // An empty visibility object is still attached when the value is "All Users",
                    // so the comment goes out with no role restriction.
                    comments.add.visibility = new Newtonsoft.Json.Linq.JObject();

                    // This comparison is ordinal and case-sensitive, so "all users" would be sent
                    // as a role named "all users".
                    if (commentViewableBy != "All Users")
                    {
                        comments.add.visibility.type = "role";
                        comments.add.visibility.value = commentViewableBy;
                    }
                }

                // The API expects "comment" as an array of operations, so the single "add"
                // operation is wrapped in a JArray.
                transitionIssueRequest.update.comment = new Newtonsoft.Json.Linq.JArray(comments);
            }

            // Set Transition
            transitionIssueRequest.transition = new Newtonsoft.Json.Linq.JObject();
            // The transition id is sent as a JSON string even when it holds digits.
            transitionIssueRequest.transition.id = transitionId;

            //Set Jira fields
            transitionIssueRequest.fields = BuildFieldsObject(values, fields, deploymentType);

            //Serialize to JSON string
            return transitionIssueRequest.ToString(Newtonsoft.Json.Formatting.None);
        }

        public static string BuildAddCommentRequest(string comment, string viewableBy)
        {
            dynamic commentRequest = new Newtonsoft.Json.Linq.JObject();

            commentRequest.body = comment;
            // Unlike the transition request, visibility is always present here, and it stays an
            // empty object when viewableBy is null, empty or "All Users".
            commentRequest.visibility = new Newtonsoft.Json.Linq.JObject();

            if (!string.IsNullOrEmpty(viewableBy) && viewableBy != "All Users")
            {
                commentRequest.visibility.type = "role";
                commentRequest.visibility.value = viewableBy;
            }

            return commentRequest.ToString(Newtonsoft.Json.Formatting.None);
        }

        public static string BuildWorkLogRequest(DateTime? dateStarted, TimeSpan timeSpent, string workDescription, string viewableBy)
        {
            dynamic workLogRequest = new Newtonsoft.Json.Linq.JObject();

            if (dateStarted.HasValue)
            {
                // When dateStarted is null, "started" is omitted rather than sent as null.
                workLogRequest.started = dateStarted.Value.ToJiraDateTimeString();
            }

            // Here visibility is left out entirely for unrestricted entries, not sent as an empty
            // object as in the comment requests.
            if (!string.IsNullOrEmpty(viewableBy) && !viewableBy.Equals("All Users", StringComparison.InvariantCulture))
            {
                workLogRequest.visibility = new Newtonsoft.Json.Linq.JObject();
                workLogRequest.visibility.type = "role";
                workLogRequest.visibility.value = viewableBy;
            }

            // The TimeSpan is formatted by an extension method into the tracker's duration text
            // rather than sent as seconds.
            workLogRequest.timeSpent = timeSpent.ToJiraTimeValueString();
            workLogRequest.comment = workDescription;

            return workLogRequest.ToString(Newtonsoft.Json.Formatting.None);
        }

        public static string BuildGetIssueRequest(string query, int startAt, int maxResults)
        {
            dynamic issueRequest = new Newtonsoft.Json.Linq.JObject();

            issueRequest.jql = query;

            // Zero or negative paging values are left out so the server defaults apply. For
            // example, startAt 0 and maxResults 50 send only "maxResults":50.
            if (startAt > 0)
            {
                issueRequest.startAt = startAt;
            }

            if (maxResults > 0)
            {
                issueRequest.maxResults = maxResults;
            }

            // Asking for "names" and "schema" returns field display names and types alongside each
            // page of issues.
            issueRequest.expand = new Newtonsoft.Json.Linq.JArray
            {
                "names",
                "schema"
            };

            return issueRequest.ToString(Newtonsoft.Json.Formatting.None);
        }

        private static Newtonsoft.Json.Linq.JObject BuildFieldsObject(IDictionary<string, object> values,
            IDictionary<string, FieldMeta> fields, DeploymentType deploymentType)
        {
            var update = new Newtonsoft.Json.Linq.JObject();
            // Values are applied in dictionary order. The first key missing from the field
            // metadata aborts the whole build.
            foreach (var item in values)
            {
                if (fields.ContainsKey(item.Key))
                {
                    var property = RequestPropertyFactory.BuildProperty(item.Key, item.Value, fields[item.Key],
                        deploymentType);
                    // A null property from the property factory is skipped silently, so that value
                    // never reaches the request.
                    if (property != null)
                    {
                        update.Add(property);
                    }
                }
                else
                {
                    // The message lists only fields whose metadata reports input support, as key =
                    // 'name' pairs, to help the caller pick a valid id.
                    throw new ApplicationException($"The field: {item.Key} is not supported by this operation. Specify a valid field id. Supported fields are: {string.Join(", ", fields.Where(x => x.Value.InputSupported()).Select(x => $"{x.Key} = '{x.Value.Name}'"))}");
                }
            }
            return update;
        }

    }
}
