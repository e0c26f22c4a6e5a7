/*
 * Maps each entry of the issue's fields.attachment array to an IssueAttachment and publishes them
 * as a filtered range, then publishes how many were published as Count.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    public class GetAttachmentPublisher : IActivityPublisher
    {
        private JObject _response;
        private JiraDeploymentType _jiraType;

        public GetAttachmentPublisher(JObject response, JiraDeploymentType jiraType)
        {
            _response = response;
            _jiraType = jiraType;
        }

        public void Publish(IActivityResponse response)
        {
            IEnumerable<IssueAttachment> attachmentList;

            // The Select is lazy, so the JSON is read only when PublishRange enumerates it. The
            // non-nullable casts of id, active and size need those fields present. The author
            // identifier for the other deployment type is set to an empty string rather than null.
            attachmentList = _response["fields"]["attachment"].Select(jAttachment => new IssueAttachment
            {
                Id = (int)jAttachment["id"],
                AuthorName = _jiraType == JiraDeploymentType.Server ? (string)jAttachment["author"]["name"] : "",
                AuthorAccountId = _jiraType == JiraDeploymentType.Cloud ? (string)jAttachment["author"]["accountId"] : "",
                AuthorDisplayName = (string)jAttachment["author"]["displayName"],
                AuthorEmailAddress = (string)jAttachment["author"]["emailAddress"],
                AuthorActive = (bool)jAttachment["author"]["active"],
                CreatedDate = JiraDateTimeHelpers.DateFromJiraDateString((string)jAttachment["created"]),
                MimeType = (string)jAttachment["mimeType"],
                FileName = (string)jAttachment["filename"],
                FileSize = (int)jAttachment["size"]
            });
      
            // Count is the value PublishRange returns, which may be smaller than the array length
            // once filtering applies.
            var publishedCount = response.WithFiltering().PublishRange(attachmentList);
            response.Publish("Count", publishedCount);
        }
    }
}
