using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;

using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Domain
{
    // ReSharper disable once InconsistentNaming
    public interface IJiraClient
    {
        /// <summary>
        /// Gets the type of the Jira deployment.
        /// </summary>
        DeploymentType GetDeploymentType();

        List<string> GetCapabilities();

        /// <summary>
        /// This overload is scoped to one project, while the parameterless GetIssueTypes returns a
        /// List across all projects.
        /// </summary>
        IEnumerable<IssueType> GetIssueTypes(string projectKey);

        /// <summary>
        /// Looks up an issue type by name within the given project and returns its id.
        /// </summary>
        string GetIssueTypeId(string projectKey, string issueTypeName);

        IEnumerable<FieldMeta> GetCreateFieldMeta(string projectKey, string issueTypeName);

        EditMeta GetEditMeta(string issueId);

        /// <summary>
        /// Request bodies throughout are raw JSON strings, and the caller builds them.
        /// </summary>
        JObject CreateIssue(string requestBody);

        JObject UpdateIssue(string issueId, string requestBody);

        JObject GetIssue(string issueId);

        /// <summary>
        /// Search returns a typed SearchResponse, while most other issue operations return raw
        /// JObject.
        /// </summary>
        SearchResponse GetIssues(string requestBody);

        /// <summary>
        /// deleteSubtasks is passed explicitly with every delete request.
        /// </summary>
        JObject DeleteIssue(string issueId, bool deleteSubtasks);

        JObject AddWatcher(string issueId, string watcher);

        JObject DeleteWatcher(string issueId, string watcher);

        JObject GetWatchers(string issueId);

        JObject AddComment(string issueId, string requestBody);

        JObject UpdateComment(string issueId, string commentId, string requestBody);

        JObject DeleteComment(string issueId, string commentId);

        /// <summary>
        /// Retrieves comments on the JIRA issue
        /// </summary>
        /// <param name="issueId">id of the issue whose comments to retrieve</param>
        JObject GetComments(string issueId);

        List<string> GetProjectRoles(string projectKey);

        IEnumerable<User> GetAssignableUsersByProjectKey(string projectKey);

        /// <summary>
        /// The adjustEstimate and adjustEstimateValue parameters are passed separately from the
        /// JSON request body, and the same pair recurs on update and delete.
        /// </summary>
        JObject AddWorkLog(string issueId, string adjustEstimate, string adjustEstimateValue, string requestBody);

        JObject UpdateWorkLog(string issueId, string workLogId, string adjustEstimate, string adjustEstimateValue, string requestBody);

        JObject DeleteWorkLog(string issueId, string workLogId, string adjustEstimate, string adjustEstimateValue);

        JObject GetWorkLogs(string issueId);

        List<FieldMeta> GetFields();

        List<AutocompleteMeta> AutoCompleteData();

        JArray UploadAttachments(string issueId, IEnumerable<string> filePaths);

        /// <summary>
        /// Uploads a single in-memory file and returns a JArray, the same shape as the multi-file
        /// upload.
        /// </summary>
        JArray UploadAttachment(string issueId, byte[] data, string fileName);

        void DownloadAttachment(string attachmentId, string destinationFolder);

        /// <summary>
        /// Overload of DownloadAttachment that returns the file content as bytes instead of writing
        /// it into a destination folder.
        /// </summary>
        byte[] DownloadAttachment(string attachmentId);

        JObject DeleteAttachment(string attachmentId);

        /// <summary>
        /// Retrieves metadata about a single attachment
        /// </summary>
        /// <param name="attachmentId">id of the attachment to retrieve</param>
        JObject GetAttachmentMeta(string attachmentId);

        /// <summary>
        /// Retrieves metadata about all attachments
        /// </summary>
        JObject GetAttachmentMeta();

        List<Project> GetProjects();

        /// <summary>
        /// Determines the project key from a partial or case-insensitive name
        /// </summary>
        /// <param name="projectName">full or partion project name to find project key for</param>
        string GetProjectKey(string projectName);

        JArray GetComponents(string projectKey);

        List<Status> GetStatuses();

        List<Resolution> GetResolutions();

        List<Priority> GetPriorities();

        List<IssueType> GetIssueTypes();

        List<string> GetGroups();

        /// <summary>
        /// Unlike the overload without maxResults, this returns user names as strings rather than
        /// User objects.
        /// </summary>
        List<string> GetAssignableUsersByProjectKey(string projectKey, int maxResults);

        List<string> GetAssignableUsersByIssueKey(string issueKey, int maxResults);

        JObject TransitionIssue(string issueId, string requestBody);

        List<Transition> GetTransitions(string issueId);

        List<Suggestion> GetAutoCompleteSuggestions(string fieldKey);
    }
}
