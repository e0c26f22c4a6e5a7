/*
 * Defines the Update Work Log activity. Redesign builds the form in stages: first a project
 * browser, then a remaining-estimate browser once a project is set. Once an estimate option is
 * chosen, it adds an optional Set to Value input, a role browser, the work log inputs, and author
 * outputs that vary with a Cloud or Server deployment. Execute reads every value by display name,
 * parses the start date and hands all of it to UpdateWorkLogCommand.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Update Work Log", ShowFilters = false)]
    public class UpdateWorkLogActivity : JiraActivityBase
    {
        #region Activity Inputs

        [ActivityInput("Issue Id")]
        [ActivityOutput("Issue Id", "Unique Id of issue")]
        public string IssueId { get; set; }

        [ActivityInput("Work Log Id")]
        [ActivityOutput("Work Log Id", "Unique Id of work log")]
        public string WorkLogId { get; set; }

        /// <summary>
        /// Marked optional here and NotRequired in Redesign, so the description may be left empty.
        /// </summary>
        [ActivityInput("Work Description", Optional = true)]
        public string WorkDescription { get; set; }

        [ActivityInput("Time Spent")]
        public string TimeSpent { get; set; }

        [ActivityInput("Date Started")]
        public DateTime DateStarted { get; set; }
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
            var deploymentType = context.GetJiraDeploymentType();

            context.AddProjectBrowser(true);

            // Each early return stops the form at the last stage that has a value. With no
            // project, only the project browser shows. With no estimate option, only the estimate
            // browser is added.
            if (!context.HasInputValue("Project"))
            {
                return;
            }

            context.AddRemainingEstimateBrowserForUpdateWorkLog();

            if (!context.HasInputValue("Remaining Estimate"))
            {
                return;
            }

            // Only the exact option text "Set to" adds the Set to Value input; any other choice
            // leaves it off the form.
            if (context.GetStringValue("Remaining Estimate") == "Set to")
            {
                context.AddInput("Set to Value");
            }

            // The Viewable By roles come from the selected project.
            context.AddRolesBrowser("Viewable By", context.GetStringValue("Project"));

            context.AddInput("Issue Id");
            context.AddInput("Work Log Id");
            context.AddInput("Work Description").NotRequired();
            context.AddInput("Time Spent");
            context.AddInput("Date Started").WithDateTimeBrowser();

            context.AddOutput("Issue Id").WithDescription("Unique Id of the issue");
            context.AddOutput("Work Log Id").WithDescription("Unique Id of the work log");
            context.AddOutput("Author Display Name").WithDescription("Author display name");
            context.AddOutput("Author Email Address").WithDescription("Author email address");
            context.AddOutput("Update Author Display Name").WithDescription("Update author display name");
            context.AddOutput("Update Author Email Address").WithDescription("Update author email address");

            // Cloud adds account Id outputs and Server adds user name outputs; other deployment
            // types get only the six shared outputs.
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
            // All values are read by display name from the context. DateTime.Parse uses the
            // current culture and throws if the Date Started text cannot be read as a date, so
            // such a value stops the run before the command is built.
            var cmd = new UpdateWorkLogCommand
            {
                IssueId = context.GetStringValue("Issue Id"),
                WorkLogId = context.GetStringValue("Work Log Id"),
                WorkDescription = context.GetStringValue("Work Description"),
                TimeSpent = context.GetStringValue("Time Spent"),
                ViewableBy = context.GetStringValue("Viewable By"),
                RemainingEstimate = context.GetStringValue("Remaining Estimate"),
                SetToValue = context.GetStringValue("Set to Value"),
                DateStarted = DateTime.Parse(context.GetStringValue("Date Started"))
            };

            context.Execute(cmd);
        }
    }
}
