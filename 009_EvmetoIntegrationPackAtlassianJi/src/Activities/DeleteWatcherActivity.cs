/*
 * Defines the Delete Watcher activity. The issue Id and watcher supplied through attribute-bound
 * properties are copied into a DeleteWatcherCommand, which the context runs. Design and Redesign
 * are empty, so the attributes alone shape the form.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Delete Watcher", ShowFilters = false)]
    public class DeleteWatcherActivity : JiraActivityBase
    {
        #region Activity Inputs

        [ActivityInput("Issue Id")]
        [ActivityOutput("Issue Id", "Unique Id of issue")]
        public string IssueId { get; set; }

        /// <summary>
        /// Unlike Issue Id, Watcher is input only and is not echoed as an output.
        /// </summary>
        [ActivityInput("Watcher")]
        public string Watcher { get; set; }

        #endregion

        /// <summary>
        ///     Design.
        /// </summary>
        /// <param name="context">Context.</param>
        protected override void Design(DesignContext context)
        {
        }

        /// <summary>
        ///     Redesign.
        /// </summary>
        /// <param name="context">Context.</param>
        protected override void Redesign(DesignContext context)
        {
        }

        /// <summary>
        ///     Execute.
        /// </summary>
        /// <param name="context">Context.</param>
        protected override void Execute(ExecuteContext context)
        {
            // Both values go across unchecked, so an empty watcher reaches the command unchanged.
            var cmd = new DeleteWatcherCommand
            {
                IssueId = IssueId,
                Watcher = Watcher
            };

            context.Execute(cmd);
        }
    }
}
