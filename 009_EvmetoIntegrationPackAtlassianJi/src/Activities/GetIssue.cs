/*
 * Defines an Orchestrator activity that searches Jira issues with the filters built by
 * AddIssueFilters, paging through Start At and Max Results. Execute turns a zero in either field
 * into an empty string and passes the filters on to a GetIssueCommand.
 */
using System.Net.Http;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Get Issue", ShowFilters = true)]
    public class GetIssue : JiraActivityBase
    {
        [ActivityInput("Start At", Optional = true)]
        [ActivityOutput("Start At", "Started at record")]
        public int StartAt { get; set; }

        [ActivityInput("Max Results", Default = 50)]
        [ActivityOutput("Max Results", "Max results returned")]
        public int MaxResults { get; set; }

        protected override void Design(DesignContext context)
        {
            // Passes false where MonitorIssue passes true to the same filter and output helpers.
            context.AddIssueFilters(false);
            context.AddIssueOutput(false);
        }

        protected override void Redesign(DesignContext context)
        {
        }

        protected override void Execute(ExecuteContext context)
        {
            // Zero counts as unset. StartAt 20 becomes "20", but StartAt 0 becomes an empty
            // string, so zero can never be sent explicitly. Max Results defaults to 50.
            GetIssueCommand command = new GetIssueCommand
            {
                StartAt = StartAt == 0 ? string.Empty : StartAt.ToString(),
                MaxResults = MaxResults == 0 ? string.Empty : MaxResults.ToString(),
                Filters = context.Filters
            };
            context.Execute(command);
        }
    }
}
