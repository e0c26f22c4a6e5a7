/*
 * Converts the "worklogs" array of a JSON response into IssueWorkLog records and publishes them
 * with a count. It follows the same pattern as the comment publisher and also carries the start
 * date and the time spent. Author and update author are read by deployment type: Server uses
 * "name", Cloud uses "accountId", and the other field stays empty. The created, updated and
 * started strings are parsed by JiraDateTimeHelpers, and the visibility block is reduced to a
 * single string.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using System.Linq;


namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    public class GetWorkLogPublisher : IActivityPublisher
    {
        private readonly JObject _response;
        /// <summary>
        /// Selects the identity fields: "name" for Server, "accountId" for Cloud, and an empty
        /// string for the one that does not apply.
        /// </summary>
        private readonly JiraDeploymentType _jiraType;


        public GetWorkLogPublisher(JObject response, JiraDeploymentType jiraType)
        {
            _response = response;
            _jiraType = jiraType;
        }

        public void Publish(IActivityResponse response)
        {
            // Deferred projection; timeSpent is passed through as the raw JSON string and is not
            // converted to a duration.
            var workLogs = _response["worklogs"].Children().Select(workLog => new IssueWorkLog
            {
                Id = (string)workLog["id"],

                AuthorName = _jiraType == JiraDeploymentType.Server ? (string)workLog["author"]["name"] : "",
                AuthorAccountId = _jiraType == JiraDeploymentType.Cloud ? (string)workLog["author"]["accountId"] : "",
                AuthorDisplayName = (string)workLog["author"]["displayName"],
                AuthorEmailAddress = (string)workLog["author"]["emailAddress"],
                AuthorActive = (bool)workLog["author"]["active"],

                UpdateAuthorName = _jiraType == JiraDeploymentType.Server ? (string)workLog["updateAuthor"]["name"] : "",
                UpdateAuthorAccountId = _jiraType == JiraDeploymentType.Cloud ? (string)workLog["updateAuthor"]["accountId"] : "",
                UpdateAuthorDisplayName = (string)workLog["updateAuthor"]["displayName"],
                UpdateAuthorEmailAddress = (string)workLog["updateAuthor"]["emailAddress"],
                UpdateAuthorActive = (bool)workLog["updateAuthor"]["active"],

                Comment = (string)workLog["comment"],
                CreatedDate = JiraDateTimeHelpers.DateFromJiraDateString((string)workLog["created"]),
                UpdatedDate = JiraDateTimeHelpers.DateFromJiraDateString((string)workLog["updated"]),
                RestrictedTo = GetRestrictedTo(workLog["visibility"]),
                StartedDate = JiraDateTimeHelpers.DateFromJiraDateString((string)workLog["started"]),
                TimeSpent = (string)workLog["timeSpent"]
            });

            // The published Count is PublishRange's result, so it reflects what was actually
            // published after filtering.
            var count = response.WithFiltering().PublishRange(workLogs);
            response.Publish("Count", count);
        }

        /// <summary>
        /// Returns the visibility object's "value". When the work log has no "visibility" key, the
        /// result is "All Users".
        /// </summary>
        private static string GetRestrictedTo(JToken visibility)
        {
            return visibility != null
                ? (string)visibility["value"]
                : "All Users";
        }
    }
}
