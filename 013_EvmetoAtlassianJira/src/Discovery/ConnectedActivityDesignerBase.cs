using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.Atlassian.Jira.Core;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.Atlassian.Jira.Internal;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides an activity designer base class that creates an instance of the Jira client.
    /// </summary>
    public abstract class ConnectedActivityDesignerBase : ActivityDesignerBase
    {
        /// <summary>
        /// Every server lookup below is lazy, so nothing is fetched until first use and each result
        /// is then cached for the designer's lifetime.
        /// </summary>
        private readonly IJiraClient _jiraClient;
        private readonly Lazy<IList<IssueType>> _issueTypes;
        private readonly Lazy<IList<IssueField>> _issueFields;
        private readonly Lazy<IList<AtlassianUser>> _activeUsers;
        private readonly Lazy<IDictionary<string, JiraProject>> _projects;
        private readonly Lazy<IDictionary<string, JqlFieldMetadata>> _autoCompleteSuggestions;

        private JiraProject _project;
        private bool _isDisposed;

        /// <inheritdoc />
        protected ConnectedActivityDesignerBase(IDesignContext designContext, IJiraClient jiraClient)
            : base(designContext)
        {
            _jiraClient = Ensure.Any.IsNotNull(jiraClient, nameof(jiraClient));
            _issueTypes = new Lazy<IList<IssueType>>(LoadIssuesTypes);
            _issueFields = new Lazy<IList<IssueField>>(LoadIssueFields);
            _activeUsers = new Lazy<IList<AtlassianUser>>(LoadActiveUsers);
            _projects = new Lazy<IDictionary<string, JiraProject>>(LoadProjects);
            _autoCompleteSuggestions = new Lazy<IDictionary<string, JqlFieldMetadata>>(LoadAutoCompleteSuggestions);
        }

        /// <summary>
        /// The active users for the Jira server.
        /// </summary>
        public IList<AtlassianUser> ActiveUsers => _activeUsers.Value;

        /// <summary>
        /// Returns the auto complete suggestions for the JQL query field.
        /// </summary>
        public IDictionary<string, JqlFieldMetadata> AutoCompleteSuggestions => _autoCompleteSuggestions.Value;

        /// <summary>
        /// returns the issue fields of the Jira server.
        /// </summary>
        public IList<IssueField> IssueFields => _issueFields.Value;

        /// <summary>
        /// A collection of the projects.
        /// </summary>
        public IEnumerable<JiraProject> Projects => _projects.Value.Values;

        /// <summary>
        /// The currently set project.
        /// </summary>
        protected JiraProject Project => _project;

        /// <summary>
        /// Attempts to retrieve the edit metadata for an issue of a type passed to the method.
        /// </summary>
        /// <param name="issueType">The issue type to get metadata for</param>
        /// <param name="result">The edit metadata fro the issue</param>
        public bool TryGetEditMetadata(string issueType, out IDictionary<string, InputFieldMetadata> result)
        {
            // This needs a selected project. Edit metadata is taken from one existing issue of the
            // type, so a type with no issues yet gives false.
            var jql = $"project = {Project.Key} AND type = \"{issueType}\"";
            var issue = _jiraClient.GetIssues(jql, 1).FirstOrDefault();

            if (issue == null)
            {
                result = null;
                return false;
            }

            result = _jiraClient.GetEditFieldMetadata(issue.Key);
            return true;
        }

        /// <summary>
        /// Adds a dynamic parameter for a specific issue field.
        /// </summary>
        /// <remarks>
        /// This should be called first when handling the query changed event. This is so that their values do not get
        /// lost when passing to the next set of dynamic parameters. This also means that they will be removed if not passed
        /// to the query changed event again.
        /// </remarks>
        /// <param name="fieldMetadata">The issue field to create a parameter from.</param>
        protected IActivityParameterBuilder AddIssueFieldParameter(CreateFieldMetadata fieldMetadata)
        {
            return AddIssueFieldParameter(fieldMetadata.Id, fieldMetadata);
        }

        /// <summary>
        /// Adds a dynamic parameter for a specific issue field.
        /// </summary>
        /// <remarks>
        /// This should be called first when handling the query changed event. This is so that their values do not get
        /// lost when passing to the next set of dynamic parameters. This also means that they will be removed if not passed
        /// to the query changed event again.
        /// </remarks>
        /// <param name="fieldId">The issue field ID</param>
        /// <param name="fieldMetadata">The issue field to create a parameter from</param>
        protected IActivityParameterBuilder AddIssueFieldParameter(string fieldId,
                                                                   InputFieldMetadata fieldMetadata)
        {
            var builder = AddParameter(fieldId)
                         .IsDynamic()
                         .WithDataType(fieldMetadata.GetClrType());

            // Replace users with full list of active users rather than what is in the metadata
            if (fieldMetadata.Schema.FieldType == "user")
            {
                // Assignable users are fetched with a limit of 100, so larger projects offer only
                // part of their users.
                var list =  _jiraClient.GetUsersAssignableToProject(Project.Key, 100);
                return builder.WithAllowedValues(list);
            }

            return builder.WithAllowedValues(fieldMetadata.AllowedValues);
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls do nothing after the first.
            if (_isDisposed)
            {
                return;
            }

            _isDisposed = true;

            // The client is disposed only on explicit disposal, and only when it implements
            // IDisposable.
            if (disposing)
            {
                (_jiraClient as IDisposable)?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the metadata required to create an issue.
        /// </summary>
        /// <param name="issueTypeName">The issue type.</param>
        /// <returns>Metadata</returns>
        protected IList<CreateFieldMetadata> GetCreateFieldMetadata(string issueTypeName)
        {
            var issueType = GetIssueTypeByName(issueTypeName);
            return _jiraClient.GetCreateFieldMetadata(Project.Key, issueType.Id);
        }

        /// <summary>
        /// Returns the auto complete suggestions for a field.
        /// </summary>
        /// <param name="field">The field to return auto complete suggestions for.</param>
        /// <returns>A list of suggestions.</returns>
        protected IEnumerable<FieldAutomationCompleteSuggestions> GetFieldAutoCompleteSuggestions(IssueField field)
        {
            // For array fields the item type decides which suggestions are offered.
            var fieldType = field.Schema.FieldType.Equals("array", StringComparison.Ordinal)
                                ? field.Schema.ItemType
                                : field.Schema.FieldType;

            switch (fieldType)
            {
                case "any":
                case "date":
                case "votes":
                case "group":
                case "number":
                case "string":
                case "watches":
                case "datetime":
                case "timetracking":
                case "comments-page":
                    // These types have no suggestion list, so an empty one is returned without a
                    // server call.
                    return Array.Empty<FieldAutomationCompleteSuggestions>();

                case "user":
                    // Suggestions come from the cached active users, with the account id as the
                    // value.
                    return ActiveUsers
                          .Select(x => new FieldAutomationCompleteSuggestions
                                       {
                                           Value = x.AccountId,
                                           DisplayName = x.DisplayName
                                       });

                default:
                    return _jiraClient.GetFieldAutoCompleteSuggestions(field.Name);
            }
        }

        /// <summary>
        /// Returns the issue type for the name passed to the method.
        /// </summary>
        /// <param name="name">The name to return an issue type for.</param>
        protected IssueType GetIssueTypeByName(string name)
        {
            // The name match is ordinal and case sensitive.
            var issueType = GetIssueTypes().FirstOrDefault(x => x.Name.Equals(name, StringComparison.Ordinal));

            return issueType ?? throw ExceptionFactory.IssueTypeNotFoundException(name);
        }

        /// <summary>
        /// Returns a collection of issue types for the current project.
        /// </summary>
        /// <returns>Issue types.</returns>
        protected IList<IssueType> GetIssueTypes()
        {
            // Issue types are read per project on every call and are not taken from the cached
            // list.
            return _jiraClient.GetIssueTypesForProject(Project.Key);
        }

        /// <summary>
        /// Gets the project roles from the server.
        /// </summary>
        protected IEnumerable<string> GetProjectRoles()
        {
            return _jiraClient.GetProjectRoles(Project.Key);
        }

        /// <summary>
        /// Attempts to get the auto-complete data for a specific issue field.
        /// </summary>
        /// <param name="field">The issue field to search for.</param>
        /// <param name="result">The auto-complete data.</param>
        protected bool TryGetAutoCompleteData(IssueField field, out JqlFieldMetadata result)
        {
            foreach (var clauseName in field.ClauseNames)
            {
                // Keys were stored with their quotes trimmed, so clause names match without
                // quotes.
                if (AutoCompleteSuggestions.TryGetValue(clauseName, out result))
                {
                    return true;
                }
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Initializes standard activity parameters.
        /// </summary>
        /// <returns>A value indicating if an existing project value was found.</returns>
        protected bool TryInitializeProject()
        {
            // Reading Projects triggers the lazy load, which already throws when the server
            // returns no projects.
            if (!Projects.Any())
            {
                throw ExceptionFactory.NoProjectsFoundException();
            }

            var project = GetPropertyOrDefault("Project") ?? string.Empty;

            // The discovery is registered before validation so the project picker still appears
            // when no value is set.
            AddDiscovery("Project")
               .WithValue(project)
               .WithNamedResources(Projects);

            if (string.IsNullOrWhiteSpace(project))
            {
                _project = null;
                return false;
            }

            // An unknown key leaves _project null and returns false.
            return _projects.Value.TryGetValue(project, out _project) && _project != null;
        }

        private IList<AtlassianUser> LoadActiveUsers()
        {
            // Only the first 1000 users are read; inactive accounts and accounts whose type is not
            // "atlassian" are filtered out.
            return _jiraClient.GetUsers(1000).Where(x => x.IsActive && "atlassian".Equals(x.AccountType, StringComparison.Ordinal)).ToList();
        }

        private IDictionary<string, JqlFieldMetadata> LoadAutoCompleteSuggestions()
        {
            return _jiraClient.GetAutoCompleteSuggestions()
                              .ToDictionary(x => x.Value.TrimQuotes(), x => x);
        }

        private IList<IssueField> LoadIssueFields()
        {
            var result = _jiraClient.GetIssueFields();

            if (!result.Any())
            {
                throw ExceptionFactory.NoIssueFieldsFoundException();
            }

            return result;
        }

        private IList<IssueType> LoadIssuesTypes()
        {
            var result = _jiraClient.GetIssueTypes();

            if (!result.Any())
            {
                throw ExceptionFactory.NoIssueTypesFoundException();
            }

            return result;
        }

        private IDictionary<string, JiraProject> LoadProjects()
        {
            var projects = _jiraClient.GetProjects();

            if (!projects.Any())
            {
                throw ExceptionFactory.NoProjectsFoundException();
            }

            // Project keys must be unique, since they become dictionary keys.
            return projects.ToDictionary(x => x.Key, x => x);
        }
    }
}
