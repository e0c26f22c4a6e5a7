/*
 * Builds the design-time parameters for logging work on an issue. As in the other designers,
 * nothing beyond the Project discovery appears until a listed project is chosen. After that, the
 * Adjust Estimate choice decides which extra estimate parameter is mandatory, and the project's
 * key supplies role names for Visibility. The finalizer reads the same Adjust Estimate property to
 * pick a parameter set, so the option strings here must stay in step with its cases.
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
    public class AddWorkLogActivityDesigner : JiraDesignerBase
    {
        public AddWorkLogActivityDesigner(IJiraClient jiraClient) : base(jiraClient)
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

            // An unset estimate mode falls back to "Automatic", the same default the finalizer
            // uses.
            var adjustEstimate = context.Properties.GetValueOrDefault("Adjust Estimate") ?? "Automatic";
            context.AddDiscovery("Adjust Estimate")
                .WithValue(adjustEstimate)
                .WithValues(new List<object> { "Automatic", "New", "Leave", "Manual" });

            var projectKey = GetProjectKey(project) ?? throw ProjectNotFoundException(project);

            var projectRoles = GetProjectRoles(projectKey);
            context.AddParameter("Visibility")
                   .WithValues(projectRoles);

            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory(true);
            context.AddParameter("Time Spent").WithDataType(typeof(TimeSpan)).IsMandatory(true);
            context.AddParameter("Started").WithDataType(typeof(DateTime)).IsMandatory(true);
            // The ordinal comparison is case-sensitive. "New" adds New Estimate and "Manual" adds
            // Reduce Estimate By, while "Automatic" and "Leave" add neither.
            if (adjustEstimate.Equals("New", StringComparison.Ordinal))
            {
                context.AddParameter("New Estimate").WithDataType(typeof(TimeSpan)).IsMandatory(true);
            }
            if (adjustEstimate.Equals("Manual", StringComparison.Ordinal))
            {
                context.AddParameter("Reduce Estimate By").WithDataType(typeof(TimeSpan)).IsMandatory(true);
            }

            context.AddParameter("Work Description");
            context.AddOutputType(typeof(long));
        }
    }
}
