/*
 * Wraps a Jira client shared by designers and finalizers. It turns the client's lookups into plain
 * string lists for suggestions, or into mapper objects over field metadata. Most helpers project
 * each returned item to its Name, or to its Value for autocomplete suggestions. Resolving a
 * project name back to a key is left to GetProjectKey.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.Atlassian.Jira.Domain;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public class JiraDiscoverableBase
    {
        private readonly IJiraClient _jiraClient;
        protected JiraDiscoverableBase(IJiraClient jiraClient)
        {
            _jiraClient = jiraClient;
        }
        protected List<string> GetProjects() => _jiraClient.GetProjects().Select(x => x.Name).ToList();

        protected List<string> GetResolutions() => _jiraClient.GetResolutions().Select(x => x.Name).ToList();

        protected List<string> GetPriorities() => _jiraClient.GetPriorities().Select(x => x.Name).ToList();
        protected List<string> GetStatuses() => _jiraClient.GetStatuses().Select(x => x.Name).ToList();
        protected List<string> GetAutoCompleteSuggestions(string fieldKey) => _jiraClient.GetAutoCompleteSuggestions(fieldKey).Select(x => x.Value).ToList();

        protected List<string> GetIssueTypes(string projectKey) => _jiraClient.GetIssueTypes(projectKey).Select(issueType => issueType.Name).ToList();
        protected List<string> GetIssueTypes() => _jiraClient.GetIssueTypes().Select(x => x.Name).ToList();
        protected string GetProjectKey(string name) => _jiraClient.GetProjectKey(name);
        protected IEnumerable<FieldMeta> GetCreateFields(string projectKey, string issueType) => _jiraClient.GetCreateFieldMeta(projectKey, issueType);
        protected List<FieldMeta> GetFields() => _jiraClient.GetFields();
        protected List<AutocompleteMeta> GetAutocomplete() => _jiraClient.AutoCompleteData();

        /// <summary>
        /// Users are fetched only when the client reports a Server deployment, passing the project
        /// key and 100. Any other deployment type gets an empty list, so the Watcher parameter then
        /// has no suggestions.
        /// </summary>
        protected List<string> GetUsers(string projectKey)
        {
            var users = new List<string>();
            if (_jiraClient.GetDeploymentType() == DeploymentType.Server)
            {
                var serverUsers = _jiraClient.GetAssignableUsersByProjectKey(projectKey, 100);
                users.AddRange(serverUsers);
            }
            return users;
        }

        protected List<string> GetGroups() => _jiraClient.GetGroups();

        protected List<string> GetProjectRoles(string projectKey) => _jiraClient.GetProjectRoles(projectKey);


        /// <summary>
        /// The three Discover methods wrap, respectively, the creation metadata for a project and
        /// issue type, all fields, or the autocomplete data in their mappers.
        /// </summary>
        public DiscoveryFieldMetaMapper DiscoverNewIssue(string projectKey, string issueType) =>
            new DiscoveryFieldMetaMapper(GetCreateFields(projectKey, issueType));

        public DiscoveryFieldMetaMapper DiscoverSetIssue() =>
            new DiscoveryFieldMetaMapper(GetFields());

        public DiscoveryAutocompleteMetaMapper DiscoverGetIssue() =>
            new DiscoveryAutocompleteMetaMapper(GetAutocomplete());
    }
}
