/*
 * Turns the comment list in a Jira issue's JSON response into IssueComment records and hands them
 * to the Orchestrator activity response. The JObject and deployment type are stored at
 * construction. Publish then maps each element of the "comments" array, reading author identity by
 * deployment type and parsing dates through JiraDateTimeHelpers. It finally publishes the filtered
 * range followed by a count. A comment without a visibility block is reported as viewable by "All
 * Users".
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using System.Linq;


namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    public class GetCommentPublisher : IActivityPublisher
    {
        /// <summary>
        /// Parsed response body; Publish expects a "comments" array inside it.
        /// </summary>
        private readonly JObject _response;
        /// <summary>
        /// Server comments take the author from "name" and Cloud comments from "accountId";
        /// whichever field does not apply is set to an empty string.
        /// </summary>
        private readonly JiraDeploymentType _jiraType;


        public GetCommentPublisher(JObject response, JiraDeploymentType jiraType)
        {
            _response = response;
            _jiraType = jiraType;
        }

        public void Publish(IActivityResponse response)
        {
            // The Select is lazy, so each comment is mapped only when the sequence is enumerated.
            // Every author and updateAuthor object must carry an "active" flag for the bool casts
            // to succeed.
            var comments = _response["comments"].Children().Select(comment => new IssueComment
            {
                Id = (string)comment["id"],

                AuthorName = _jiraType == JiraDeploymentType.Server ? (string)comment["author"]["name"] : "",
                AuthorAccountId = _jiraType == JiraDeploymentType.Cloud ? (string)comment["author"]["accountId"] : "",
                AuthorDisplayName = (string)comment["author"]["displayName"],
                AuthorEmailAddress = (string)comment["author"]["emailAddress"],
                AuthorActive = (bool)comment["author"]["active"],

                UpdateAuthorName = _jiraType == JiraDeploymentType.Server ? (string)comment["updateAuthor"]["name"] : "",
                UpdateAuthorAccountId = _jiraType == JiraDeploymentType.Cloud ? (string)comment["updateAuthor"]["accountId"] : "",
                UpdateAuthorDisplayName = (string)comment["updateAuthor"]["displayName"],
                UpdateAuthorEmailAddress = (string)comment["updateAuthor"]["emailAddress"],
                UpdateAuthorActive = (bool)comment["updateAuthor"]["active"],

                Comment = (string)comment["body"],
                CreatedDate = JiraDateTimeHelpers.DateFromJiraDateString((string)comment["created"]),
                UpdatedDate = JiraDateTimeHelpers.DateFromJiraDateString((string)comment["updated"]),
                ViewableBy = GetViewableBy(comment["visibility"])
            });

            // Count comes from PublishRange's return value rather than from the length of the JSON
            // array.
            var count = response.WithFiltering().PublishRange(comments);
            response.Publish("Count", count);
        }

        /// <summary>
        /// Returns the "value" of the optional visibility object. When the comment has no
        /// "visibility" key, the indexer yields null and the result is "All Users".
        /// </summary>
        private string GetViewableBy(JToken visibility)
        {
            return visibility != null
                ? (string)visibility["value"]
                : "All Users";
        }
    }
}
