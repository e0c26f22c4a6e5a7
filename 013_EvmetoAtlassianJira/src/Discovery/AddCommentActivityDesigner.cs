/*
 * Builds the design-time form for adding a comment. A Project picker comes first. Only once a
 * listed project is chosen does it look up the project key, offer that project's roles as
 * Visibility choices and declare the connection, issue key and comment inputs. The display names
 * added here, such as Issue Key, are the names AddCommentActivityFinalizer maps onto the cmdlet's
 * parameters.
 */
using System.Collections;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides activity designer for Add-JiraIssueComment.
    /// </summary>
    public class AddCommentActivityDesigner : JiraDesignerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddCommentActivityDesigner" /> class.
        /// </summary>
        /// <param name="jiraClient">The jira client.</param>
        public AddCommentActivityDesigner(IJiraClient jiraClient) : base(jiraClient)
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

            // A missing project and one not in the fetched list both reset the picker to empty and
            // stop, so no other parameter appears until a listed project is chosen.
            if (project.IsNullOrEmpty() || !projects.Contains(project))
            {
                context.AddDiscovery("Project").WithValue(string.Empty).WithValues(projects);
                return;
            }

            context.AddDiscovery("Project").WithValue(project).WithValues(projects);

            var projectKey = GetProjectKey(project) ?? throw ProjectNotFoundException(project);
            List<string> visibility = GetProjectRoles(projectKey);
            context.AddParameter("Visibility").WithValues(visibility);
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").WithDataType(typeof(string)).IsMandatory(true);
            context.AddParameter("Comment").WithDataType(typeof(string)).IsMandatory(true);

            context.AddOutputType(typeof(long));
        }
    }
}
