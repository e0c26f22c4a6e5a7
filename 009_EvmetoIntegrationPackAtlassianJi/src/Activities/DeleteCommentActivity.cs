/*
 * Defines the Delete Comment activity, which builds a DeleteCommentCommand from an issue Id and a
 * comment Id and lets the context run it. Its inputs and outputs come from the property
 * attributes, so Design and Redesign add nothing.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Delete Comment", ShowFilters = false)]
    public class DeleteCommentActivity : JiraActivityBase
    {
        #region Activity Inputs

        /// <summary>
        /// Issue Id and Comment Id are each declared as both input and output, so the supplied
        /// values are published again after the run.
        /// </summary>
        [ActivityInput("Issue Id")]
        [ActivityOutput("Issue Id", "Unique Id of issue")]
        public string IssueId { get; set; }

        [ActivityInput("Comment Id")]
        [ActivityOutput("Comment Id", "Unique Id of comment")]
        public string CommentId { get; set; }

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
            // The bound property values are copied into the command as given, with no checks made
            // here.
            var cmd = new DeleteCommentCommand
            {
                IssueId = IssueId,
                CommentId = CommentId
            };

            context.Execute(cmd);
        }
    }
}
