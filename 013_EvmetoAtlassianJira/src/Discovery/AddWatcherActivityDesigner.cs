/*
 * Builds the design-time parameters for adding a watcher to an issue. Until the Project property
 * names one of the Jira project names, only the Project discovery is emitted. Once it does, the
 * name is resolved to a key, the key supplies the watcher suggestions, and the mandatory
 * connection and issue key are declared along with a string output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public class AddWatcherActivityDesigner : JiraDesignerBase
    {
        public AddWatcherActivityDesigner(IJiraClient jiraClient) : base(jiraClient)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var project = context.Properties.GetValueOrDefault("Project");
            var projects = GetProjects();
            // A null, empty or unlisted name resets the choice to empty, and no other parameter is
            // offered.
            if (project.IsNullOrEmpty() || !projects.Contains(project))
            {
                context.AddDiscovery("Project")
                    .WithValue(string.Empty)
                    .WithValues(projects);
                return;
            }
            
            // A listed project that has no key stops design with a DiscoveryException.
            var projectKey = GetProjectKey(project) ?? throw ProjectNotFoundException(project);
            var users = GetUsers(projectKey);
            context.AddParameter("Watcher")
                .IsMandatory(true)
                .WithValues(users);
            context.AddDiscovery("Project")
                .WithValue(project)
                .WithValues(projects);

            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory(true);
            context.AddOutputType(typeof(string));
        }
    }
}
