/*
 * Defines an Orchestrator activity that reads the work logs of a Jira issue. The first form holds
 * a project browser and the outputs for the current deployment type. Redesign rebuilds that form
 * and adds filters for the chosen project once one is set. Execute passes only the issue id to a
 * GetWorkLogCommand.
 */
using System.Net.Http;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Get Work Log", ShowFilters = true)]
    public class GetWorkLogActivity : JiraActivityBase
    {
        [ActivityInput("Issue Id")]
        [ActivityOutput("Issue Id", "Unique Id of issue")]
        public string IssueId { get; set; }

        protected override void Design(DesignContext context)
        {
            context.AddProjectBrowser(true);
            context.AddOutputForGetWorkLog(context.GetJiraDeploymentType());
        }

        protected override void Redesign(DesignContext context)
        {
            var jiraDeploymentType = context.GetJiraDeploymentType();

            context.AddProjectBrowser(true);

            // The filters are built from the project's value, so they are skipped while Project is
            // empty.
            if (context.HasInputValue("Project"))
            {
                context.AddGetWorkLogFilters(context.GetStringValue("Project"), jiraDeploymentType);
            }

            // Outputs are added again on every redesign, after any filters.
            context.AddOutputForGetWorkLog(jiraDeploymentType);
        }

        protected override void Execute(ExecuteContext context)
        {
            GetWorkLogCommand command = new GetWorkLogCommand
            {
                IssueId = IssueId
            };

            context.Execute(command);
        }
    }

}
