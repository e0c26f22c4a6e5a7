/*
 * Defines the Add Comment activity. Redesign builds its inputs and outputs in stages once a
 * project is chosen. Execute copies the project, issue, comment and visibility values into an
 * AddCommentCommand and hands it to the context to run. Which author outputs appear depends on the
 * Jira deployment type.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Data;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity(Name = "Add Comment", ShowFilters = false)]
	public class AddCommentActivity : JiraActivityBase
	{
		[ActivityInput(Name = "Issue Id"), ActivityOutput(Name = "Issue Id", Description = "Unique Id of issue")]
		public string IssueId { get; set; }
		[ActivityInput(Name = "Comment")]
		public string Comment { get; set; }

        protected override void Design(DesignContext context)
        {
			context.AddProjectBrowser(true);
        }
        protected override void Redesign(DesignContext context)
		{
			// Read once, so the Cloud and Server checks below compare against the same value.
			var deploymentType = context.GetJiraDeploymentType();
			context.AddProjectBrowser(true);

			// Until a project is chosen, only the project browser is shown, because the roles
			// list, inputs and outputs all depend on it.
			if (!context.HasInputValue("Project"))
				return;

			// Supplies the Viewable By value that Execute later reads, with roles scoped to the
			// selected project.
			context.AddRolesBrowser("Viewable By", context.GetStringValue("Project"));

			context.AddInput("Issue Id");
			context.AddInput("Comment");

			context.AddOutput("Project").WithDescription("Project name");
			context.AddOutput("Issue Id").WithDescription("Unique Id of issue");
			context.AddOutput("Comment Id").WithDescription("Unique Id of the comment");
			// Cloud gets Author Account Id and Server gets Author Name; any other deployment type
			// publishes neither.
			if (JiraDeploymentType.Cloud == deploymentType)
				context.AddOutput("Author Account Id").WithDescription("Author account Id");
			if (JiraDeploymentType.Server == deploymentType)
				context.AddOutput("Author Name").WithDescription("Author user name");
			context.AddOutput("Author Display Name").WithDescription("Author display name");
			context.AddOutput("Author Email Address").WithDescription("Author email address");
		}
		/// <summary>
		/// Reads every value from the context rather than from the properties.
		/// </summary>
		protected override void Execute(ExecuteContext context)
		{
			// use the supplied inputs to build our command
			AddCommentCommand command = new AddCommentCommand()
			{
				Project = context.GetStringValue("Project"),
				IssueId = context.GetStringValue("Issue Id"),
				Comment = context.GetStringValue("Comment"),
				ViewableBy = context.GetStringValue("Viewable By")
			};
			context.Execute(command);
		}
	}
}
