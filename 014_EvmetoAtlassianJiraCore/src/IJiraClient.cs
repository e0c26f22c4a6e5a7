/*
 * Defines the contract for a synchronous, disposable Jira client. It exposes the API version and
 * base URL it targets, plus operations on issues, comments, attachments, worklogs, watchers and
 * transitions, and lookups for fields, metadata, projects, statuses and users. Most calls take an
 * issue ID or key as a string and return model objects, lists or dictionaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Evmeto.Atlassian.Jira.Core.Models;

namespace Evmeto.Atlassian.Jira.Core
{
    public interface IJiraClient : IDisposable
    {
        /// <summary>
        /// An int, so the version is a whole number rather than a version string.
        /// </summary>
        int ApiVersion { get; }

        /// <summary>
        /// A Flurl URL, so callers can append paths and query parameters to it.
        /// </summary>
        Flurl.Url BaseUrl { get; }

        IList<AtlassianGroup> GetGroups(GetGroupRequest request);

        IssueAttachment AddIssueAttachment(string issueIdOrKey, string fileName, Stream stream);

        IssueComment AddIssueComment(string issueIdOrKey, string comment, string visibility = null);

        void AddIssueWatcher(string issueIdOrKey, string accountId);

        IssueWorklog AddIssueWorklog(string issueIdOrKey, AddOrUpdateWorklogRequest worklogRequest);

        void AssignIssue(string issueIdOrKey, string accountId);

        /// <summary>
        /// Fields go in as a name-to-value map. The result comes back as a plain string, not a
        /// model.
        /// </summary>
        string CreateIssue(IDictionary<String, Object> fields);

        void DeleteIssue(string issueIdOrKey, bool deleteSubtasks = false);

        void DeleteIssueAttachment(string attachmentId);

        void DeleteIssueComment(string issueIdOrKey, string commentId);

        /// <summary>
        /// The three worklog deletions differ only in how the remaining estimate is treated: this
        /// one takes a flag.
        /// </summary>
        void DeleteIssueWorklog(string issueIdOrKey, string worklogId, bool leaveEstimate);

        /// <summary>
        /// Takes the amount to add as a string, not a TimeSpan.
        /// </summary>
        void DeleteIssueWorklogAndIncreaseEstimate(string issueIdOrKey, string worklogId, string increaseBy);

        /// <summary>
        /// Takes the new estimate as a string, not a TimeSpan.
        /// </summary>
        void DeleteIssueWorklogAndSetEstimate(string issueIdOrKey, string worklogId, string estimate);

        IList<JqlFieldMetadata> GetAutoCompleteSuggestions();

        IList<CreateFieldMetadata> GetCreateFieldMetadata(string projectIdOrKey, string issueTypeId);

        IDictionary<string, InputFieldMetadata> GetEditFieldMetadata(string issueIdOrKey);

        IList<FieldAutomationCompleteSuggestions> GetFieldAutoCompleteSuggestions(string fieldName);

        IssueResponse GetIssue(string issueIdOrKey);

        byte[] GetIssueAttachmentContent(string attachmentId);

        IList<IssueComment> GetIssueComments(string issueIdOrKey);

        IList<IssueField> GetIssueFields();

        IList<IssueResolution> GetIssueResolutions();

        /// <summary>
        ///     Searches for issues using Jira Query Language
        /// </summary>
        /// <param name="jql">Query to get the search</param>
        /// <param name="maxResults">Maximum number of issues returned</param>
        IList<IssueResponse> GetIssues(string jql, int maxResults);

        /// <summary>
        /// The transitions this returns are the ones whose details are fed to TransitionIssue
        /// through its request object.
        /// </summary>
        IList<IssueTransition> GetIssueTransitions(string issueIdOrKey);

        IList<IssueType> GetIssueTypes();

        IList<IssueType> GetIssueTypesForProject(string projectIdOrKey);

        IList<IssueWatcher> GetIssueWatchers(string issueIdOrKey);

        IList<IssueWorklog> GetIssueWorklogs(string issueIdOrKey);

        IList<string> GetProjectRoles(string projectIdOrKey);

        IList<JiraProject> GetProjects();

        /// <summary>
        /// Both filters default to null, so a call with no arguments carries no project or category
        /// filter.
        /// </summary>
        IList<IssueStatus> GetStatuses(string projectId = null, string statusCategory = null);

        AtlassianUser GetUserByAccountId(string accountId);

        /// <summary>
        /// Defaults to a limit of 1000, while the assignable-user queries below default to 100.
        /// </summary>
        IList<AtlassianUser> GetUsers(int limit = 1000);

        IList<AtlassianUser> GetUsersAssignableToProject(string projectKey, int limit = 100);

        IList<AtlassianUser> GetUsersAssignableToProjects(IEnumerable<string> projectKeys, int limit = 100);

        void RemoveIssueWatcher(string issueIdOrKey, string accountId);

        void TransitionIssue(string issueIdOrKey, TransitionIssueRequest request);

        IssueComment UpdateComment(string issueIdOrKey, string commentId, string comment, string visibility = null);

        void UpdateIssue(string issueIdOrKey, IDictionary<string, Object> fields);

        IssueWorklog UpdateIssueWorklog(string issueIdOrKey, string worklogId, AddOrUpdateWorklogRequest worklogRequest);
    }
}
