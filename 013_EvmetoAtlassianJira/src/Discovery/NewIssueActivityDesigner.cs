/*
 * Builds the design-time form for creating an issue, in stages. First comes a Project picker, then
 * an Issue Type picker filled from that project's key. Only when both are set does it add the
 * connection parameter and one dynamic parameter per creatable field. Each stage returns early
 * until its choice is made, so the form grows as the user selects. Display names get the field Id
 * appended only when custom fields share a name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides activity designer for New-JiraIssue.
    /// </summary>
    public class NewIssueActivityDesigner : JiraDesignerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewIssueActivityDesigner"/> class.
        /// </summary>
        /// <param name="jiraClient">The jira client.</param>
        public NewIssueActivityDesigner(IJiraClient jiraClient) : base(jiraClient)
        {
        }

        /// <summary>
        /// Designs the activity.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void DesignActivity(IDesignContext context)
        {
            var project = context.Properties.GetValueOrDefault("Project");
            List<string> projects = GetProjects();

            if (project.IsNullOrEmpty() || !projects.Contains(project))
            {
                context.AddDiscovery("Project").WithValue(string.Empty).WithValues(projects);
                return;
            }

            context.AddDiscovery("Project").WithValue(project).WithValues(projects);

            // A change of project clears the issue type, because a type chosen for the previous
            // project may not be in the new project's list.
            var issueType = context.HasPropertyChanged("Project")
                ? string.Empty
                : context.Properties.GetValueOrDefault("Issue Type");

            var projectKey = GetProjectKey(project) ?? throw ProjectNotFoundException(project);
            List<string> types = GetIssueTypes(projectKey);
            context.AddDiscovery("Issue Type").WithValue(issueType).WithValues(types);

            // Until a type is picked, the form holds only the two pickers, since the field list
            // depends on both the project key and the issue type.
            if (issueType.IsNullOrEmpty())
            {
                return;
            }

            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);

            var fields = GetCreateFields(projectKey, issueType).ToList();

            AddParameters(context, fields, projectKey);

            context.AddOutputType(typeof(string));
        }

        /// <summary>
        /// Adds the parameters.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="fields">The fields.</param>
        /// <param name="projectKey">The project key.</param>
        private void AddParameters(IDesignContext context, ICollection<FieldMeta> fields, string projectKey)
        {
            foreach (var field in fields)
            {
                if (!field.InputSupported())
                {
                    continue;
                }

                // A standard field keeps its Name. A custom field also keeps its Name when no
                // other field in the whole list shares it; otherwise its Id is appended in
                // parentheses. For example, two custom fields both called Team each show as Team
                // followed by their own Id. The count runs over all fields, including those
                // skipped above as unsupported.
                var name = string.IsNullOrEmpty(field.Schema.CustomId)
                    ? field.Name
                    : fields.Where(custom => custom.Name == field.Name).Count() == 1

                        // Hide the id number as only one custom field with the name.
                        ? field.Name
                        : $"{field.Name} ({field.Id})";

                // Mandatory follows the field's Required flag, whereas Set-JiraIssue marks every
                // field optional.
                var parameter = context.AddParameter(field.Id)
                    .IsDynamic()
                    .WithDisplayName(name)
                    .WithDataType(field.ToClrType())
                    .IsMandatory(field.Required);

                AddBrowsers(projectKey, field, parameter);
            }
        }
    }
}
