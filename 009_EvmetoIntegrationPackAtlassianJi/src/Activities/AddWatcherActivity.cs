/*
 * Defines the Add Watcher activity, which copies its Issue Id and Watcher properties into an
 * AddWatcherCommand and passes it to the execute context.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
	[Activity(Name = "Add Watcher", ShowFilters = false)]
    public class AddWatcherActivity : JiraActivityBase
    {
        [ActivityInput(Name = "Issue Id"), ActivityOutput(Name = "Issue Id", Description = "Unique Id of issue")]
        public string IssueId { get; set; }
        [ActivityInput(Name = "Watcher")]
        public string Watcher { get; set; }
        protected override void Design(DesignContext context)
        {
        }
        protected override void Redesign(DesignContext context)
        {
        }
        protected override void Execute(ExecuteContext context)
        {
            // Unlike Add Comment, the values come from this activity's own properties rather than
            // from the context, and no project is sent.
            var command = new AddWatcherCommand()
            {
                IssueId = this.IssueId,
                Watcher = this.Watcher
            };
            context.Execute(command);
        }
    }
}
