/*
 * Wraps a JiraClient and turns each operation into one or more client calls, converting responses
 * to PSObject through Map, MapRange or the IssuePublisher. The issue field list is fetched once
 * per instance, on first use, and is shared by the IssuePublisher and the QueryBuilder. Create,
 * update and transition requests instead fetch create or edit field metadata on every call and
 * pass it, with the client's ApiVersion, to a FieldValueMapper. Operations that take several IDs
 * send one request per ID, in order. Explicit disposal releases the client, while the finalizer
 * only marks the instance disposed.
 */
using Evmeto.Atlassian.Jira.Core.Internal;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.Atlassian.Jira.Internal
{
	/// <summary>
	/// The central point for accessing Jira.
	/// Encapsulates the Jira REST API client and provides excatly those methods we need, mainly in the form PS recognizable
	/// objects.
	/// Each instance of this class in turn creates instances of other helper classes.
	/// </summary>
	public sealed class DomainMapper : MarshalByRefObject, IDisposable
	{
		private readonly JiraClient _jiraClient;
		/// <summary>
		/// Filled by one GetIssueFields request the first time Fields or IssuePublisher is read;
		/// with Lazy's default mode the factory runs only once, even under concurrent access.
		/// </summary>
		private readonly Lazy<IList<IssueField>> _issueFields;
		/// <summary>
		/// Its factory reads _issueFields.Value, so building the publisher also triggers the field
		/// request if it has not run yet.
		/// </summary>
		private readonly Lazy<IssuePublisher> _issuePublisher;
		/// <summary>
		/// Set by Dispose(bool) so that a second call returns early instead of disposing the client
		/// again.
		/// </summary>
		private bool _isDisposed;

		/// <summary>
		/// Created by JiraCommandBase in the cmdlet's own AppDomain with the connection's configuration; the
		/// field list and the publisher built on it are read once, when first needed.
		/// </summary>
		public DomainMapper(Evmeto.Atlassian.Jira.Core.JiraConfiguration configuration)
		{
			_jiraClient = new JiraClient(configuration);
			_issueFields = new Lazy<IList<IssueField>>(() => _jiraClient.GetIssueFields());
			_issuePublisher = new Lazy<IssuePublisher>(GetIssuePublisher);
		}

		private IList<IssueField> Fields => _issueFields.Value;
		private IssuePublisher IssuePublisher => _issuePublisher.Value;

		public void Dispose()
		{			
			Dispose(true);
			// Explicit disposal has already released the client, so the finalizer does not need to
			// run.
			GC.SuppressFinalize(this);
		}

		public PSObject AddIssueAttachment(string issueIdOrKey, string fileName, byte[] content)
		{
			// The stream is disposed as soon as the client call returns, so the upload must be
			// read within that call.
			using (var stream = new MemoryStream(content))
			{
				return _jiraClient.AddIssueAttachment(issueIdOrKey, fileName, stream).Map();
			}
		}

		public PSObject AddIssueComment(string issueIdOrKey, string comment, string viewableBy = null)
		{
			return _jiraClient.AddIssueComment(issueIdOrKey, comment, viewableBy).Map();
		}

		public void AddIssueWatcher(string issueIdOrKey, params string[] items)
		{
			// Sends one request per account ID, in order; if one fails, the watchers before it
			// stay added and the rest are skipped, and an empty array sends nothing.
			foreach (var accountId in items)
			{
				_jiraClient.AddIssueWatcher(issueIdOrKey, accountId);
			}
		}

		public PSObject AddIssueWorklog(string issueIdOrKey, AddOrUpdateWorklogRequest request)
		{
			return _jiraClient.AddIssueWorklog(issueIdOrKey, request).Map();
		}

		public string CreateIssue(string projectKey, string issueTypeName, Hashtable values)
		{
			var issueType = FindIssueTypeByName(issueTypeName);			
			var parts = GetValuesForCreateIssue(projectKey, issueType.Id, values);

			return _jiraClient.CreateIssue(parts);
		}

		public void DeleteIssue(string issueIdOrKey, bool deleteSubtasks)
		{
			_jiraClient.DeleteIssue(issueIdOrKey, deleteSubtasks);
		}

		public void DeleteIssueAttachment(params string[] items)
		{
			// Uses the same per-item pattern as AddIssueWatcher, deleting each attachment ID with
			// its own request.
			foreach (var item in items)
			{
				_jiraClient.DeleteIssueAttachment(item);
			}
		}

		public void DeleteIssueComment(string issueIdOrKey, params string[] commentId)
		{
			foreach (var item in commentId)
			{
				_jiraClient.DeleteIssueComment(issueIdOrKey, item);
			}
		}

		public void DeleteIssueWatcher(string issueIdOrKey, params string[] accountIds)
		{
			foreach (var item in accountIds)
			{
				_jiraClient.RemoveIssueWatcher(issueIdOrKey, item);
			}
		}

		public void DeleteIssueWorklog(string issueIdOrKey, string[] worklogIds, bool leaveEstimate)
		{
			// Every ID gets the same leaveEstimate flag; the two methods below use the same loop
			// with their own estimate argument.
			foreach (var item in worklogIds)
			{
				_jiraClient.DeleteIssueWorklog(issueIdOrKey, item, leaveEstimate);
			}
		}

		public void DeleteIssueWorklogAndIncreaseEstimate(string issueIdOrKey, string[] worklogIds, string increaseBy)
		{
			foreach (var item in worklogIds)
			{
				_jiraClient.DeleteIssueWorklogAndIncreaseEstimate(issueIdOrKey, item, increaseBy);
			}
		}

		public void DeleteIssueWorklogAndSetEstimate(string issueIdOrKey, string[] worklogIds, string newEstimate)
		{
			foreach (var item in worklogIds)
			{
				_jiraClient.DeleteIssueWorklogAndSetEstimate(issueIdOrKey, item, newEstimate);
			}
		}

		public PSObject[] GetGroups(GetGroupRequest request)
		{
			var groups = _jiraClient.GetGroups(request);

			return groups.MapRange();
		}

		public byte[] GetIssueAttachmentContent(string attachmentId)
		{
			return _jiraClient.GetIssueAttachmentContent(attachmentId);
		}

		public PSObject[] GetIssueAttachments(string issueIdOrKey)
		{
			// Fetches the whole issue and maps only its attachment list.
			return _jiraClient.GetIssue(issueIdOrKey).Fields.Attachments.MapRange().ToArray();
		}

		public PSObject GetIssueById(string issueKeyOrId)
		{
			var issue = _jiraClient.GetIssue(issueKeyOrId);
			return MapIssue(issue);
		}

		public PSObject[] GetIssueComments(string issueIdOrKey)
		{
			return _jiraClient.GetIssueComments(issueIdOrKey).MapRange();
		}

		public PSObject[] GetIssues(FilterDescriptor[] filters, int limit, bool ascending)
		{
			// Autocomplete suggestions are requested on every call, unlike the field list, which
			// stays cached in Fields.
			var jqlMetadata = _jiraClient.GetAutoCompleteSuggestions();
			var translator = new QueryBuilder(Fields, jqlMetadata);

			var jql = translator.BuildQuery(filters, ascending);
			return GetIssues(jql, limit).ToArray();
		}

		public PSObject[] GetIssues(string jql, int limit = 500)
		{			
			// The first MapIssue call triggers creation of the lazy field list and the publisher.
			return _jiraClient.GetIssues(jql, limit).Select(MapIssue).ToArray();
		}

		public PSObject[] GetIssuesById(IEnumerable<string> items)
		{
			// Makes one GetIssue request per item, one after another; a failure aborts the whole
			// call and returns no partial result.
			return items.Select(GetIssueById).ToArray();
		}

		public PSObject[] GetIssueWatchers(string issueIdOrKey)
		{
			return _jiraClient.GetIssueWatchers(issueIdOrKey).MapRange();
		}

		public PSObject[] GetIssueWorklogs(string issueIdOrKey)
		{
			return _jiraClient.GetIssueWorklogs(issueIdOrKey).MapRange();
		}

		public PSObject[] GetTransitions(string issueKey)
		{
			return _jiraClient.GetIssueTransitions(issueKey).MapRange();
		}

		public PSObject[] GetUsersAssignableToProjects(string[] projectKeys, int limit = 100)
		{
			return _jiraClient.GetUsersAssignableToProjects(projectKeys, limit).MapRange();
		}

		public PSObject[] GetUsersByAccountId(IEnumerable<string> accountIds)
		{
			// Makes one user request per account ID.
			return accountIds.Select(accountId => _jiraClient.GetUserByAccountId(accountId)).MapRange();
		}

		public void TransitionIssueById(string issueIdOrKey, string transitionId, Hashtable values, string comment = null, string visibility = null)
		{
			// The object initializer evaluates TransitionId first, so a non-numeric ID such as
			// "abc" throws before GetValuesForUpdateIssue makes its edit metadata request, while
			// "31" becomes 31.
			var data = new TransitionIssueRequest
			{
				TransitionId = int.TryParse(transitionId, out var transitionIdInt) ? transitionIdInt : throw new InvalidOperationException($"The value {transitionId} is not a valid transition ID"),
				Comment = comment,
				Visibility = visibility,
				Values = GetValuesForUpdateIssue(issueIdOrKey, values)
			};

			_jiraClient.TransitionIssue(issueIdOrKey, data);
		}

		public void TransitionIssueByName(string issueIdOrKey, string transitionName, Hashtable values, string comment = null, string visibility = null)
		{
			// Costs one transition-list request before the transition itself; the name match
			// ignores case, and the first match wins.
			var transition = FindTransitionByName(issueIdOrKey, transitionName);

			TransitionIssueById(issueIdOrKey, transition.Id, values, comment, visibility);
		}

		public void UpdateIssue(string issueIdOrKey, Hashtable values)
		{
			var request = GetValuesForUpdateIssue(issueIdOrKey, values);
			_jiraClient.UpdateIssue(issueIdOrKey, request);
		}

		public PSObject UpdateIssueComment(string issueIdOrKey, string commentId, string comment, string viewableBy = null)
		{
			return _jiraClient.UpdateComment(issueIdOrKey, commentId, comment, viewableBy).Map();
		}

		public PSObject UpdateIssueWorklog(string issueIdOrKey, string worklogId, AddOrUpdateWorklogRequest request)
		{
			return _jiraClient.UpdateIssueWorklog(issueIdOrKey, worklogId, request).Map();
		}

		internal void AssignIssue(string issueKey, string accountId)
		{
			_jiraClient.AssignIssue(issueKey, accountId);
		}

		private void Dispose(bool disposing)
		{
			// Only an explicit Dispose releases the client; from the finalizer, disposing is false
			// because the client may already have been finalized.
			if (_isDisposed)
			{
				return;
			}

			if (disposing)
			{
				_jiraClient.Dispose();
			}

			// Free unmanaged resources, none at the moment

			_isDisposed = true;
		}

		private IssueType FindIssueTypeByName(string name)
		{
			// Issue types are fetched again on every call; a name such as "bug" matches "Bug", and
			// if several types share a name, the first one returned wins.
			var matchingIssueType = 
				_jiraClient.GetIssueTypes().FirstOrDefault(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
			return matchingIssueType ?? throw ExceptionFactory.IssueTypeNotFoundException(name);
		}

		private IssueTransition FindTransitionByName(string issueKeyOrId, string transitionName)
		{
			return _jiraClient.GetIssueTransitions(issueKeyOrId)
				.FirstOrDefault(x => x.Name.Equals(transitionName, StringComparison.OrdinalIgnoreCase))
				   ?? throw new IssueTransitionNotFoundException(
					   "Cound not find a transition for issue " + issueKeyOrId + " with the name '" + transitionName +
					   "'");
		}

		private IssuePublisher GetIssuePublisher()
		{
			return new IssuePublisher(_issueFields.Value);
		}

		private IDictionary<string, object> GetValuesForCreateIssue(string projectIdOrKey, string issueTypeId, Hashtable values)
		{
			var apiVersion = _jiraClient.ApiVersion;
			var metadata = _jiraClient.GetCreateFieldMetadata(projectIdOrKey, issueTypeId);
			// ToDictionary throws if two metadata entries share an Id; each entry is cast to
			// InputFieldMetadata for the mapper.
			var metadataDictionary = metadata.ToDictionary(x => x.Id, x => (InputFieldMetadata)x);

			var valueMapper = new FieldValueMapper(apiVersion, metadataDictionary);
			var requestDictionary = valueMapper.MapFieldValues(values);

			// These are set after MapFieldValues, so they overwrite any project or issuetype
			// entries the caller put in values.
			requestDictionary["project"] = valueMapper.MapFieldValue("project", projectIdOrKey);
			requestDictionary["issuetype"] = valueMapper.MapFieldValue("issuetype", issueTypeId);

			return requestDictionary;
		}

		private IDictionary<string, object> GetValuesForUpdateIssue(string issueKeyOrId, Hashtable values)
		{
			var apiVersion = _jiraClient.ApiVersion;
			// Unlike the create path, the edit metadata is fetched per issue and passed to the
			// mapper as returned.
			var metadata = _jiraClient.GetEditFieldMetadata(issueKeyOrId);
			var valueMapper = new FieldValueMapper(apiVersion, metadata);

			return valueMapper.MapFieldValues(values);
		}

		private PSObject MapIssue(IssueResponse response)
		{
			return IssuePublisher.MapIssue(response);
		}

		~DomainMapper()
		{
			Dispose(false);
		}
	}
}
