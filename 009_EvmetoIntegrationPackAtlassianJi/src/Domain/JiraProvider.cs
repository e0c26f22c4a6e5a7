/*
 * Offers the IJiraProvider operations for one Jira server by delegating each call to an inner
 * provider chosen at construction. The constructor stores the connection and proxy settings,
 * builds a JiraManager from them and at once requests serverInfo over the network. A deployment
 * type of "Server" selects JiraDataCenterProvider, and any other value selects JiraCloudProvider.
 * Every public operation then forwards its arguments unchanged and returns the inner result. The
 * settings are read-only after construction.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain
{
    public class JiraProvider : IJiraProvider
    {
        /// <summary>
        /// Set once in the constructor and never replaced; every operation goes through it.
        /// </summary>
        private readonly IJiraProvider _provider;

        /// <summary>
        /// Construction makes an HTTP request and can throw ApplicationException when the server
        /// replies with an error. serverUri must not be null, because CreateProvider reads its
        /// AbsoluteUri.
        /// </summary>
        public JiraProvider(Uri serverUri, string username, string password, Uri proxyUri = null, string proxyUser = null, string proxyPassword = null, string proxyDomain = null)
        {
            ServerUri = serverUri;
            Username = username;
            Password = password;
            ProxyUri = proxyUri;
            ProxyUser = proxyUser;
            ProxyPassword = proxyPassword;
            ProxyDomain = proxyDomain;

            // CreateProvider reads the properties assigned above, so this call has to stay after
            // them.
            _provider = CreateProvider();
        }
        
        public string Password { get; }

        public string ProxyDomain { get; }

        public string ProxyPassword { get; }

        public Uri ProxyUri { get; }

        public string ProxyUser { get; }

        public Uri ServerUri { get; }

        public string Username { get; }

        /// <summary>
        /// Returns the inner provider's answer; this class keeps nothing from the serverInfo read
        /// at construction.
        /// </summary>
        public JiraDeploymentType GetJiraDeploymentType()
        {
            return _provider.GetJiraDeploymentType();
        }

        /// <summary>
        /// This overload is limited to one project; the parameterless GetIssueTypes returns a list
        /// instead of a sequence.
        /// </summary>
        public IEnumerable<IssueType> GetIssueTypes(string projectKey)
        {
            return _provider.GetIssueTypes(projectKey);
        }

        public int GetIssueTypeId(string projectKey, string issueTypeName)
        {
            return _provider.GetIssueTypeId(projectKey, issueTypeName);
        }

        public IEnumerable<FieldCreateMetadata> GetFieldCreateMetadata(string projectKey, string issueTypeName)
        {
            return _provider.GetFieldCreateMetadata(projectKey,issueTypeName);
        }

        /// <summary>
        /// CreateIssue, UpdateIssue, and the comment, work-log and transition methods take request
        /// bodies as strings and forward them without parsing.
        /// </summary>
        public JObject CreateIssue(string requestBody)
        {
            return _provider.CreateIssue(requestBody);
        }

        public JObject UpdateIssue(string issueId, string requestBody)
        {
            return _provider.UpdateIssue(issueId, requestBody);
        }

        public JObject GetIssue(string issueId)
        {
            return _provider.GetIssue(issueId);
        }

        /// <summary>
        /// The request options come as a callback and are passed through untouched.
        /// </summary>
        public GetIssuesResponse GetIssues(Action<GetIssuesRequest> requestAction)
        {
            return _provider.GetIssues(requestAction);
        }

        public JObject DeleteIssue(string issueId, bool deleteSubTasks)
        {
            return _provider.DeleteIssue(issueId, deleteSubTasks);
        }

        public JObject AddWatcher(string issueId, string watcher)
        {
            return _provider.AddWatcher(issueId, watcher);
        }

        public JObject DeleteWatcher(string issueId, string watcher)
        {
            return _provider.DeleteWatcher(issueId, watcher);
        }

        public JObject GetWatchers(string issueId)
        {
            return _provider.GetWatchers(issueId);
        }

        public JObject AddComment(string issueId, string requestBody)
        {
            return _provider.AddComment(issueId, requestBody);
        }

        public JObject UpdateComment(string issueId, string commentId, string requestBody)
        {
            return _provider.UpdateComment(issueId, commentId, requestBody);
        }

        public JObject DeleteComment(string issueId, string commentId)
        {
            return _provider.DeleteComment(issueId, commentId);
        }

        public JObject GetComments(string issueId)
        {
            return _provider.GetComments(issueId);
        }

        public IList<string> GetProjectRoles(string projectKey)
        {
            return _provider.GetProjectRoles(projectKey);
        }

        /// <summary>
        /// adjustEstimate and adjustEstimateValue are forwarded as strings; this class does not
        /// validate them.
        /// </summary>
        public JObject AddWorkLog(string issueId, string adjustEstimate, string adjustEstimateValue, string requestBody)
        {
            return _provider.AddWorkLog(issueId, adjustEstimate, adjustEstimateValue, requestBody);
        }

        public JObject UpdateWorkLog(string issueId, string workLogId, string adjustEstimate, string adjustEstimateValue, string requestBody)
        {
            return _provider.UpdateWorkLog(issueId, workLogId, adjustEstimate, adjustEstimateValue, requestBody);
        }

        public JObject DeleteWorkLog(string issueId, string workLogId, string adjustEstimate, string adjustEstimateValue)
        {
            return _provider.DeleteWorkLog(issueId, workLogId, adjustEstimate, adjustEstimateValue);
        }

        public JObject GetWorkLogs(string issueId)
        {
            return _provider.GetWorkLogs(issueId);
        }

        public IList<IssueField> GetIssueFields()
        {
            return _provider.GetIssueFields();
        }

        public AutoCompleteData GetAutoCompleteData()
        {
            return _provider.GetAutoCompleteData();
        }

        public JArray UploadAttachments(string issueId, IEnumerable<string> filePaths)
        {
            return _provider.UploadAttachments(issueId, filePaths);
        }

        public void DownloadAttachment(string attachmentId, string destinationFolder)
        {
            _provider.DownloadAttachment(attachmentId, destinationFolder);
        }

        public JObject DeleteAttachment(string attachmentId)
        {
            return _provider.DeleteAttachment(attachmentId);
        }

        public JObject GetAttachmentMeta(string attachmentId)
        {
            return _provider.GetAttachmentMeta(attachmentId);
        }

        /// <summary>
        /// Parameterless overload, separate from the one that takes an attachment id.
        /// </summary>
        public JObject GetAttachmentMeta()
        {
            return _provider.GetAttachmentMeta();
        }

        /// <summary>
        /// Lookups such as projects, statuses, resolutions and priorities take no arguments here
        /// and return typed lists from the inner provider.
        /// </summary>
        public IList<Project> GetProjects()
        {
            return _provider.GetProjects();
        }

        public IList<ProjectComponent> GetComponents(string projectKey)
        {
            return _provider.GetComponents(projectKey);
        }

        public IList<IssueStatus> GetIssueStatuses()
        {
            return _provider.GetIssueStatuses();
        }

        public IList<IssueResolution> GetIssueResolutions()
        {
            return _provider.GetIssueResolutions();
        }

        public IList<IssuePriority> GetIssuePriorities()
        {
            return _provider.GetIssuePriorities();
        }

        public IList<IssueType> GetIssueTypes()
        {
            return _provider.GetIssueTypes();
        }

        /// <summary>
        /// Returns raw JSON limited by maxResults; the overload below returns typed User objects
        /// and takes no limit.
        /// </summary>
        public JArray GetAssignableUsersByProjectKey(string projectKey, int maxResults)
        {
            return _provider.GetAssignableUsersByProjectKey(projectKey, maxResults);
        }

        public IList<User> GetAssignableUsersByProjectKey(string projectKey)
        {
            return _provider.GetAssignableUsersByProjectKey(projectKey);
        }

        public JObject TransitionIssue(string issueId, string requestBody)
        {
            return _provider.TransitionIssue(issueId,requestBody);
        }

        public JObject GetTransitions(string issueId)
        {
            return _provider.GetTransitions(issueId);
        }

        /// <summary>
        /// ServerUri.AbsoluteUri becomes BaseUrl. A null ProxyUri gives an empty ProxyUrl, which
        /// JiraManager treats as no proxy.
        /// </summary>
        private IJiraProvider CreateProvider()
        {
            var manager = new JiraManager(ServerUri.AbsoluteUri, Username, Password)
            {
                ProxyUrl = ProxyUri?.ToString() ?? string.Empty,
                ProxyUser = ProxyUser,
                ProxyDomain = ProxyDomain,
                ProxyPassword = ProxyPassword
            };

            // Requests serverInfo relative to the server URI, so BaseUrl "base/" gives
            // "base/serverInfo", and deserializes the reply into ServerInfo.
            var jiraInfo = manager.Get<ServerInfo>("serverInfo");
            // Exact, case-sensitive match: only "Server" selects the Data Center provider;
            // "Cloud", null or any other text falls through to the Cloud provider.
            if (jiraInfo.DeploymentType == "Server")
            {
                return new JiraDataCenterProvider(manager);
            }
            else
            {
                return new JiraCloudProvider(manager);
            }


        }

    }
}
