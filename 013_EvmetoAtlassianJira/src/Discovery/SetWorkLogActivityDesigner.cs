/*
 * Builds the set-worklog design surface in two steps. Until the chosen project appears in the list
 * from GetProjects, only the project choice is shown. Once the choice is valid, the project is
 * resolved to its key and its roles fill the Visibility drop-down. The worklog inputs and an
 * 'Adjust Estimate' choice of Automatic, New or Leave follow, and New adds a mandatory new
 * estimate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Security;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using Evmeto.Atlassian.Jira.Extensions;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <inheritdoc />
    public class SetWorkLogActivityDesigner : JiraDesignerBase
    {
        /// <inheritdoc />
        public SetWorkLogActivityDesigner(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void DesignActivity(IDesignContext context)
        {
            var projectName = context.Properties.GetValueOrDefault("Project");
            var projects = GetProjects();

            // A name that GetProjects no longer returns is treated like no choice. The value is
            // reset to empty, and the method returns before any other input is declared.
            if (projectName.IsNullOrEmpty() || !projects.Contains(projectName))
            {
                context.AddDiscovery("Project").WithValue(string.Empty).WithValues(projects);
                return;
            }
            else
            {
                context.AddDiscovery("Project").WithValue(projectName).WithValues(projects);
            }

            var estimated = context.Properties.GetValueOrDefault("Adjust Estimate") ?? "Automatic";
            context.AddDiscovery("Adjust Estimate").WithValue(estimated).WithValues("Automatic", "New", "Leave");
            var projectKey = GetProjectKey(projectName);
            // If a listed project name has no key, design stops with the exception built by
            // ProjectNotFoundException.
            if (projectKey == null)
            {
                throw ProjectNotFoundException(projectName);
            }

            // The Visibility drop-down is filled from this project's roles, so picking a different
            // project changes the choices.
            var roles = GetProjectRoles(projectKey);

            context.AddParameter("Visibility").WithValues(roles);

            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory(true);
            context.AddParameter("Work Log ID").WithDataType(typeof(long)).IsMandatory(true);
            context.AddParameter("Time Spent").WithDataType(typeof(TimeSpan)).IsMandatory(true);
            // Started and Work Description are optional. The finalizer binds Work Description to
            // the Comment parameter.
            context.AddParameter("Started").WithDataType(typeof(DateTime));
            if (estimated.Equals("New", StringComparison.Ordinal))
            {
                context.AddParameter("New Estimate").WithDataType(typeof(TimeSpan)).IsMandatory(true);
            }
            context.AddParameter("Work Description");

            context.AddOutputType(typeof(long));
        }
    }
}
