/*
 * Builds the design-time form for removing a watcher. After a listed project is chosen, it offers
 * that project's users as the Watcher choices and requires a connection and an issue key.
 */
using System.Collections;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides activity designer for Remove-JiraIssueWatcher.
    /// </summary>
    public class RemoveWatcherActivityDesigner : JiraDesignerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveWatcherActivityDesigner" /> class.
        /// </summary>
        /// <param name="jiraClient">The jira client.</param>
        public RemoveWatcherActivityDesigner(IJiraClient jiraClient) : base(jiraClient)
        {
        }

        /// <summary>
        /// Designs the activity.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void DesignActivity(IDesignContext context)
        {
            var project = context.Properties.GetValueOrDefault("Project");
            var projects = GetProjects();

            // An empty or unlisted project leaves only the empty picker, so no key or user lookup
            // happens until a listed project is chosen.
            if (project.IsNullOrEmpty() || !projects.Contains(project))
            {
                context.AddDiscovery("Project").WithValue(string.Empty).WithValues(projects);
                return;
            }

            context.AddDiscovery("Project").WithValue(project).WithValues(projects);

            // A listed project whose key cannot be resolved throws instead of offering an empty
            // watcher list.
            var projectKey = GetProjectKey(project) ?? throw ProjectNotFoundException(project);

            // GetUsers takes the project key, so the Watcher choices depend on the project picked.
            var watchers = GetUsers(projectKey);

            context.AddParameter("Watcher").IsMandatory(true).WithValues(watchers);
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory(true);

            context.AddOutputType(typeof(string));
        }
    }
}
