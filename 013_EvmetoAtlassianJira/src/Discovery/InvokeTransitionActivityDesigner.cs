/*
 * Builds the design-time form for running an issue transition. After a listed project is picked, a
 * Transition By choice decides whether the transition is given by name or by numeric ID, and only
 * that one input is added. The form also offers the project's roles as Visibility values and asks
 * for a connection, an issue key and an optional comment. It then adds one optional dynamic
 * parameter per input-capable field. InvokeTransitionActivityFinalizer reads the same Transition
 * By property to pick the matching parameter set.
 */
using System;
using System.Collections;
using System.Linq;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides the activity designer for Invoke-JiraIssueTransition.
    /// </summary>
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.JiraDesignerBase" />
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.IJiraActivityDesigner" />
    public class InvokeTransitionActivityDesigner : JiraDesignerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvokeTransitionActivityDesigner" /> class.
        /// </summary>
        /// <param name="jiraClient">The jira client.</param>
        public InvokeTransitionActivityDesigner(IJiraClient jiraClient) : base(jiraClient)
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

            if (project.IsNullOrEmpty() || !projects.Contains(project))
            {
                context.AddDiscovery("Project").WithValue(string.Empty).WithValues(projects);
                return;
            }

            context.AddDiscovery("Project").WithValue(project).WithValues(projects);

            // With no stored choice this defaults to Transition Name, the same default the
            // finalizer uses, so both sides agree on an untouched form.
            var transitionBy = context.Properties.GetValueOrDefault("Transition By") ?? "Transition Name";
            context.AddDiscovery("Transition By").WithValue(transitionBy).WithValues("Transition ID", "Transition Name");

            var projectKey = GetProjectKey(project) ?? throw ProjectNotFoundException(project);
            var visibility = GetProjectRoles(projectKey);
            context.AddParameter("Visibility").IsMandatory(false).WithValues(visibility);
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory(true);

            // The comparison is ordinal, so only the two exact strings offered above add a
            // transition input; any other value, including a different letter case, adds neither.
            if (transitionBy.Equals("Transition Name", StringComparison.Ordinal))
            {
                context.AddParameter("Transition Name").IsMandatory();
            }

            if (transitionBy.Equals("Transition ID", StringComparison.Ordinal))
            {
                context.AddParameter("Transition ID").WithDataType(typeof(long)).IsMandatory();
            }

            context.AddParameter("Comment").IsMandatory(false);

            // GetFields takes no project key, so the same field list appears whatever project was
            // picked. Each kept field is keyed by its Id and shown by its Name, and AddBrowsers
            // attaches whatever value browser it supplies for that field.
            var fields = GetFields().Where(x => x.InputSupported()).ToList();

            foreach (var field in fields)
            {
                var parameter = context.AddParameter(field.Id).WithDisplayName(field.Name).WithDataType(field.ToClrType())
                    .IsDynamic().IsMandatory(false);

                AddBrowsers(field, parameter);
            }

            context.AddOutputType(typeof(long));
            context.AddOutputType(typeof(string));
        }
    }
}
