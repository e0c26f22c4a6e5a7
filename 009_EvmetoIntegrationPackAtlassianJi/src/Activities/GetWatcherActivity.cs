/*
 * Defines an Orchestrator activity that reads the watchers of a Jira issue. Design asks for the
 * deployment type once and builds both the filters and the outputs for it. Execute passes the
 * bound issue id to a GetWatcherCommand.
 */
using System.Net.Http;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Get Watcher", ShowFilters = true)]
    public class GetWatcherActivity : JiraActivityBase
    {
        [ActivityInput("Issue Id")]
        [ActivityOutput("Issue Id", "Unique Id of issue")]
        public string IssueId { get; set; }

        protected override void Design(DesignContext context)
        {
            var jiraDeploymentType = context.GetJiraDeploymentType();

            context.AddGetWatcherFilters(jiraDeploymentType);
            context.AddOutputForGetWatcher(jiraDeploymentType);
        }

        /// <summary>
        /// This override adds nothing, so changing inputs does not reshape the form built in
        /// Design.
        /// </summary>
        protected override void Redesign(DesignContext context)
        {
        }

        protected override void Execute(ExecuteContext context)
        {
            GetWatcherCommand command = new GetWatcherCommand
            {
                IssueId = IssueId
            };

            context.Execute(command);
        }
    }

}
