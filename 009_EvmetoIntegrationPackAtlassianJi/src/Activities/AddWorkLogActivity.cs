/*
 * Defines an Orchestrator activity that adds a work log entry to a Jira issue. Redesign builds the
 * input form in stages. It starts with a project browser, adds a remaining-estimate choice once a
 * project is set, and after that adds the matching value input plus the role, issue, time and date
 * inputs. The author outputs offered depend on whether the deployment type is Cloud or Onpremise.
 * Execute reads every value by its display name and hands them to an AddWorkLogCommand.
 */
using System;
using System.Net.Http;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Add Work Log", ShowFilters = false)]
    public class AddWorkLogActivity : JiraActivityBase
    {
        [ActivityInput("Issue Id")]
        [ActivityOutput("Issue Id", "Unique Id of issue")]
        public string IssueId { get; set; }

        [ActivityInput("Work Description", Optional = true)]
        public string WorkDescription { get; set; }

        [ActivityInput("Time Spent")]
        public string TimeSpent { get; set; }

        [ActivityInput("Date Started")]
        public DateTime DateStarted { get; set; }

        /// <summary>
        /// The first form holds only the project browser; the rest appears through Redesign as
        /// values are chosen.
        /// </summary>
        protected override void Design(DesignContext context)
        {
            context.AddProjectBrowser(true);
        }

        protected override void Redesign(DesignContext context)
        {
            var jiraDeploymentType = context.GetJiraDeploymentType();

            context.AddProjectBrowser(true);

            // Stops until a project is chosen, because the estimate browser and the roles browser
            // below both come after this point.
            if (!context.HasInputValue("Project"))
            {
                return;
            }

            context.AddRemainingEstimateBrowserForAddWorkLog();

            if (!context.HasInputValue("Remaining Estimate"))
            {
                return;
            }

            // Only the "Set to" and "Reduce by" choices need an extra value input; any other
            // choice adds none.
            if (context.GetStringValue("Remaining Estimate") == "Set to")
            {
                context.AddInput("Set to Value");
            }

            if (context.GetStringValue("Remaining Estimate") == "Reduce by")
            {
                context.AddInput("Reduce by Value");
            }

            // The roles list is built for the chosen project, so it relies on the Project check
            // above having passed.
            context.AddRolesBrowser("Viewable By", context.GetStringValue("Project"));
            context.AddInput("Issue Id");
            context.AddInput("Work Description").NotRequired();
            context.AddInput("Time Spent");
            context.AddInput("Date Started").WithDateTimeBrowser();
            context.AddOutput("Issue Id").WithDescription("Unique Id of the issue");
            context.AddOutput("Work Log Id").WithDescription("Unique Id of the work log");
            context.AddOutput("Author Display Name").WithDescription("Author display name");
            context.AddOutput("Author Email Address").WithDescription("Author email address");

            // Cloud gets an account id output and Onpremise a user name output; a type that is
            // neither adds no extra author output.
            if (Data.JiraDeploymentType.Cloud == jiraDeploymentType)
            {
                context.AddOutput("Author Account Id").WithDescription("Author account Id");
            }
            else if(Data.JiraDeploymentType.Onpremise == jiraDeploymentType)
            {
                context.AddOutput("Author Name").WithDescription("Author user name");
            }
        }

        protected override void Execute(ExecuteContext context)
        {
            // Values are read by display name from the context, not from the bound properties, so
            // inputs missing from the form are passed on as whatever GetStringValue returns for
            // them. DateTime.Parse throws FormatException on an unparseable date, so no command
            // runs in that case.
            AddWorkLogCommand command = new AddWorkLogCommand
            {
                IssueId = context.GetStringValue("Issue Id"),
                WorkDescription = context.GetStringValue("Work Description"),
                TimeSpent = context.GetStringValue("Time Spent"),
                ViewableBy = context.GetStringValue("Viewable By"),
                RemainingEstimate = context.GetStringValue("Remaining Estimate"),
                SetToValue = context.GetStringValue("Set to Value"),
                ReduceByValue = context.GetStringValue("Reduce by Value"),
                DateStarted = DateTime.Parse(context.GetStringValue("Date Started")),
            };

            context.Execute(command);
        }
    }
}
