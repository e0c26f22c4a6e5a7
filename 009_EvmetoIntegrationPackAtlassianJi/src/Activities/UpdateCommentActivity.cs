/*
 * Defines the Update Comment activity. Redesign shows a project browser. Once a project is chosen,
 * it adds a role browser for visibility, the comment inputs and the author outputs, with extra
 * outputs that depend on whether the Jira deployment is Cloud or Server. Execute reads the inputs
 * by display name from the context and passes them, with the chosen role, to UpdateCommentCommand.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Update Comment", ShowFilters = false)]
    public class UpdateCommentActivity : JiraActivityBase
    {
        #region Activity Inputs

        [ActivityInput("Issue Id")]
        [ActivityOutput("Issue Id", "Unique Id of issue")]
        public string IssueId { get; set; }

        [ActivityInput("Comment Id")]
        [ActivityOutput("Comment Id", "Unique Id of comment")]
        public string CommentId { get; set; }

        [ActivityInput("Comment")]
        public string Comment { get; set; }

        #endregion

        /// <summary>
        ///     Design.
        /// </summary>
        /// <param name="context">Context.</param>
        protected override void Design(DesignContext context)
        {
            context.AddProjectBrowser(true);
        }

        /// <summary>
        ///     Redesign.
        /// </summary>
        /// <param name="context">Context.</param>
        protected override void Redesign(DesignContext context)
        {
            // The deployment type is read once up front and decides which author identity outputs
            // are added at the end.
            var deploymentType = context.GetJiraDeploymentType();

            context.AddProjectBrowser(true);

            // Without a project there are no roles to list, so the form stops at the project
            // browser.
            if (!context.HasInputValue("Project"))
            {
                return;
            }

            // The roles offered under Viewable By are those of the selected project.
            context.AddRolesBrowser("Viewable By", context.GetStringValue("Project"));

            context.AddInput("Issue Id");
            context.AddInput("Comment Id");
            context.AddInput("Comment");

            context.AddOutput("Issue Id").WithDescription("Unique Id of issue");
            context.AddOutput("Comment Id").WithDescription("Unique Id of comment");
            context.AddOutput("Author Display Name").WithDescription("Author display name");
            context.AddOutput("Author Email Address").WithDescription("Author email address");
            context.AddOutput("Update Author Display Name").WithDescription("Update author display name");
            context.AddOutput("Update Author Email Address").WithDescription("Update author email address");

            // A Cloud deployment adds account Id outputs and a Server deployment adds user name
            // outputs. Any other type gets only the six shared outputs above.
            if (Data.JiraDeploymentType.Cloud == deploymentType)
            {
                context.AddOutput("Author Account Id").WithDescription("Author account Id");
                context.AddOutput("Update Author Account Id").WithDescription("Update author account Id");
            }

            if (Data.JiraDeploymentType.Server == deploymentType)
            {
                context.AddOutput("Author Name").WithDescription("Author user name");
                context.AddOutput("Update Author Name").WithDescription("Update author user name");
            }
        }

        /// <summary>
        ///     Execute.
        /// </summary>
        /// <param name="context">Context.</param>
        protected override void Execute(ExecuteContext context)
        {
            // Values are taken from the context by display name, matching the inputs added in
            // Redesign, rather than from the attribute-bound properties.
            var cmd = new UpdateCommentCommand
            {
                IssueId = context.GetStringValue("Issue Id"),
                CommentId = context.GetStringValue("Comment Id"),
                Comment = context.GetStringValue("Comment"),
                ViewableBy = context.GetStringValue("Viewable By")
            };

            context.Execute(cmd);
        }
    }
}
