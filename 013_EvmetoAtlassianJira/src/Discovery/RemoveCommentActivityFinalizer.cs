using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides the activity finalizer for Remove-JiraIssueComment.
    /// </summary>
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.JiraFinalizerBase" />
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.IJiraActivityFinalizer" />
    public class RemoveCommentActivityFinalizer : JiraFinalizerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveCommentActivityFinalizer" /> class.
        /// </summary>
        /// <param name="jiraClient">The jira client.</param>
        public RemoveCommentActivityFinalizer(IJiraClient jiraClient) : base(jiraClient)
        {
        }

        /// <summary>
        /// Finalizes the activity.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void FinalizeActivity(IFinalizeContext context)
        {
            // "CommentId" is filled from the display name "Comment ID"; renaming either side
            // breaks the mapping.
            context.UseParameterSet("Default")
                .SetParameter("IssueKey").ToParameter("Issue Key")
                .SetParameter("CommentId").ToParameter("Comment ID")
                .SetParameter("Connection").ToParameter("Connection");
        }
    }
}
