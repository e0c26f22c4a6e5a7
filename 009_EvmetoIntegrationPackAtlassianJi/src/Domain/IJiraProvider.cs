/*
 * Declares the operations a Jira backend offers. These cover the deployment type, lookups for
 * projects, issue types, fields, statuses and users, and issue create, read, update and delete.
 * They also cover watchers, comments, work logs, attachments and transitions. Mutating calls take
 * the request body as a raw string and return the response as a JObject, so callers build and read
 * that JSON themselves. Lookup calls mostly return typed models.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain
{
    public interface IJiraProvider
    {
        /// <summary>
        /// Because Onpremise shares Server's value, a result compared against either name matches
        /// the same deployment.
        /// </summary>
        JiraDeploymentType GetJiraDeploymentType();

        IEnumerable<IssueType> GetIssueTypes(string projectKey);

        /// <summary>
        /// Resolves one issue type by its name within the project and returns only its numeric id.
        /// </summary>
        int GetIssueTypeId(string projectKey, string issueTypeName);

        IEnumerable<FieldCreateMetadata> GetFieldCreateMetadata(string projectKey, string issueTypeName);

        JObject CreateIssue(string requestBody);

        JObject UpdateIssue(string issueId, string requestBody);

        JObject GetIssue(string issueId);

        /// <summary>
        /// Callers pass a delegate that configures a GetIssuesRequest, not a finished request
        /// object.
        /// </summary>
        GetIssuesResponse GetIssues(Action<GetIssuesRequest> requestAction);

        JObject DeleteIssue(string issueId, bool deleteSubTasks);

        JObject AddWatcher(string issueId, string watcher);

        JObject DeleteWatcher(string issueId, string watcher);

        JObject GetWatchers(string issueId);

        JObject AddComment(string issueId, string requestBody);

        JObject UpdateComment(string issueId, string commentId, string requestBody);

        JObject DeleteComment(string issueId, string commentId);

        JObject GetComments(string issueId);

        IList<string> GetProjectRoles(string projectKey);

        JObject AddWorkLog(string issueId, string adjustEstimate, string adjustEstimateValue, string requestBody);

        JObject UpdateWorkLog(string issueId, string workLogId, string adjustEstimate, string adjustEstimateValue, string requestBody);

        JObject DeleteWorkLog(string issueId, string workLogId, string adjustEstimate, string adjustEstimateValue);

        JObject GetWorkLogs(string issueId);

        IList<IssueField> GetIssueFields();

        AutoCompleteData GetAutoCompleteData();

        JArray UploadAttachments(string issueId, IEnumerable<string> filePaths);

        void DownloadAttachment(string attachmentId, string destinationFolder);

        JObject DeleteAttachment(string attachmentId);

        JObject GetAttachmentMeta(string attachmentId);
        JObject GetAttachmentMeta();

        IList<Project> GetProjects();

        IList<ProjectComponent> GetComponents(string projectKey);

        IList<IssueStatus> GetIssueStatuses();
        IList<IssueResolution> GetIssueResolutions();

        IList<IssuePriority> GetIssuePriorities();

        IList<IssueType> GetIssueTypes();

        /// <summary>
        /// This overload takes a result limit and returns raw JSON. The one below takes only the
        /// project key and returns typed User models.
        /// </summary>
        JArray GetAssignableUsersByProjectKey(string projectKey, int maxResults);

        IList<User> GetAssignableUsersByProjectKey(string projectKey);

        JObject TransitionIssue(string issueId, string requestBody);

        JObject GetTransitions(string issueId);
    }
}
