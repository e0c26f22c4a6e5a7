/*
 * Defines an Orchestrator activity that lists the transitions of a Jira issue. Design adds the
 * transition filters and the id, name and fields outputs. Execute passes the bound issue id to a
 * GetTransitionCommand.
 */
using System.Net.Http;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    /// <summary>
    /// ShowFilters is true so the filters from AddTransitionFilters are shown on the form.
    /// </summary>
    [Activity("Get Transition", ShowFilters = true)]
    public class GetTransitionActivity : JiraActivityBase
    {
        [ActivityInput("Issue Id")]
        [ActivityOutput("Issue Id", "Unique Id of issue")]
        public string IssueId { get; set; }

        protected override void Design(DesignContext context)
        {
            context.AddTransitionFilters();
            context.AddOutput("Transition Id");
            context.AddOutput("Transition Name");
            context.AddOutput("Transition Fields");
        }

        protected override void Execute(ExecuteContext context)
        {
            GetTransitionCommand command = new GetTransitionCommand
            {
                IssueId = IssueId
            };

            context.Execute(command);
        }
    }
}
