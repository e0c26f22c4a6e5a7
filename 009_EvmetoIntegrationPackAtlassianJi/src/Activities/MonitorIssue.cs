/*
 * Defines an Orchestrator monitor activity that watches Jira issues matching the issue filters.
 * Design uses the same filter and output helpers as GetIssue but passes true. Execute hands the
 * filters, the interval and the new and updated switches to a MonitorIssueCommand, which does the
 * watching.
 */
using System.Net.Http;
using System.Threading;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Monitor Issue", ShowFilters = true)]
    [ActivityMonitor]
    public class MonitorIssue : JiraActivityBase
    {
        /// <summary>
        /// Both monitor switches default to true, so the command receives true for each unless the
        /// user clears it.
        /// </summary>
        [ActivityInput("Monitor New Issues", Default = true)]
        [ActivityOutput("Monitor New Issues", "Indicates whether to monitor new issues.")]
        public bool MonitorNewIssues { get; set; }

        [ActivityInput("Monitor Updated Issues", Default = true)]
        [ActivityOutput("Monitor Updated Issues", "Indicates whether to monitor updated issues.")]
        public bool MonitorUpdatedIssues { get; set; }

        /// <summary>
        /// Defaults to 30; MonitorIssueCommand decides the unit and how the interval is used.
        /// </summary>
        [ActivityInput("Monitor Interval", Default = 30)]
        public int MonitorInterval { get; set; }

        protected override void Design(DesignContext context)
        {
            context.AddIssueFilters(true);
            context.AddIssueOutput(true);
        }

        protected override void Redesign(DesignContext context)
        {
        }

        protected override void Execute(ExecuteContext context)
        {
            var command = new MonitorIssueCommand
            {
                Filters = context.Filters,
                MonitorInterval = MonitorInterval,
                MonitorNewIssues = MonitorNewIssues,
                MonitorUpdatedIssues = MonitorUpdatedIssues
            };
            context.Execute(command);
        }
    }
}
