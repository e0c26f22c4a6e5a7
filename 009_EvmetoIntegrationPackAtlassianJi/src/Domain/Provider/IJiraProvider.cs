using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider
{
    /// <summary>
    /// The tracker operations that the handlers and the designer call, answered as JSON.
    /// </summary>
    public interface IJiraProvider : IDisposable
    {
        /// <summary>
        /// Implementations are disposable; JiraActivityBase opens one per design, redesign or
        /// execute call and disposes it afterwards.
        /// </summary>
        JiraDeploymentType GetJiraDeploymentType();

        JObject GetCapabilities();

        IEnumerable<IssueType> GetIssueTypes(string projectKey);

        int GetIssueTypeId(string projectKey, string issueTypeName);

        IEnumerable<FieldInfo> GetCreateFieldInfo(string projectKey, string issueTypeName);

        JObject GetEditMeta(string issueId);

        /// <summary>
        /// Bodies are passed as ready-made strings; the provider does not build them from objects.
        /// </summary>
        JObject CreateIssue(string requestBody);

        JObject UpdateIssue(string issueId, string requestBody);

        JObject GetIssue(string issueId);

        JObject GetIssues(string requestBody);

        /// <summary>
        /// deleteSubTasks is passed with the delete request for the issue's subtasks.
        /// </summary>
        JObject DeleteIssue(string issueId, bool deleteSubTasks);

        JObject AddWatcher(string issueId, string watcher);

        JObject DeleteWatcher(string issueId, string watcher);

        JObject GetWatchers(string issueId);

        JObject AddComment(string issueId, string requestBody);

        JObject UpdateComment(string issueId, string commentId, string requestBody);

        JObject DeleteComment(string issueId, string commentId);

        JObject GetComments(string issueId);

        JObject GetProjectRoles(string projectKey);

        /// <summary>
        /// The adjustEstimate pair goes with each add, update and delete of a work log, so the
        /// estimate can be changed in the same request.
        /// </summary>
        JObject AddWorkLog(string issueId, string adjustEstimate, string adjustEstimateValue, string requestBody);

        JObject UpdateWorkLog(string issueId, string workLogId, string adjustEstimate, string adjustEstimateValue, string requestBody);

        JObject DeleteWorkLog(string issueId, string workLogId, string adjustEstimate, string adjustEstimateValue);

        JObject GetWorkLogs(string issueId);

        JArray GetFields();

        JObject AutoCompleteData();

        JArray UploadAttachments(string issueId, IEnumerable<string> filePaths);

        void DownloadAttachment(string attachmentId, string destinationFolder);

        JObject DeleteAttachment(string attachmentId);

        /// <summary>
        /// Takes an attachment id; the overload without arguments takes none.
        /// </summary>
        JObject GetAttachmentMeta(string attachmentId);

        JObject GetAttachmentMeta();

        JArray GetProjects();

        JArray GetComponents(string projectKey);

        JArray GetStatuses();

        JArray GetResolutions();

        JArray GetPriorities();

        /// <summary>
        /// There are two GetIssueTypes and two GetAssignableUsersByProjectKey overloads. The one
        /// with a maxResults argument answers raw JSON; the other answers typed objects.
        /// </summary>
        JArray GetIssueTypes();

        JArray GetAssignableUsersByProjectKey(string projectKey, int maxResults);

        IEnumerable<User> GetAssignableUsersByProjectKey(string projectKey);

        JArray GetAssignableUsersByIssueKey(string issueKey, int maxResults);

        JObject TransitionIssue(string issueId, string requestBody);

        JObject GetTransitions(string issueId);
    }
}
