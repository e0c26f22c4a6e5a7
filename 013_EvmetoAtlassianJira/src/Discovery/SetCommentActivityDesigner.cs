/*
 * Builds the design-time parameters for editing an existing comment. A Project property that is
 * empty or not among the Jira project names yields only an empty Project discovery. A valid one is
 * echoed back and resolved to a key, and that project's roles become the Visibility suggestions.
 * The mandatory connection, issue key, comment id and comment text follow, with a long output.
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
    public class SetCommentActivityDesigner : JiraDesignerBase
    {
        public SetCommentActivityDesigner(IJiraClient jiraClient) : base(jiraClient)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var project = context.Properties.GetValueOrDefault("Project");
            var projects = GetProjects();
            if (project.IsNullOrEmpty() || !projects.Contains(project))
            {
                context.AddDiscovery("Project")
                    .WithValue(string.Empty)
                    .WithValues(projects);
                return;
            }

            context.AddDiscovery("Project")
                .WithValue(project)
                .WithValues(projects);

            // A listed project without a key stops design with a DiscoveryException.
            var projectKey = GetProjectKey(project) ?? throw ProjectNotFoundException(project);

            var projectRoles = GetProjectRoles(projectKey);
            context.AddParameter("Visibility")
                   .WithValues(projectRoles);

            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory(true);
            context.AddParameter("Comment ID").IsMandatory(true);
            context.AddParameter("Comment").IsMandatory(true);
            context.AddOutputType(typeof(long));
        }
    }
}
