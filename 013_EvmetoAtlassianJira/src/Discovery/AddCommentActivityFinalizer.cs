using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides the activity finalizer for Add-JiraIssueComment.
    /// </summary>
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.JiraFinalizerBase" />
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.IJiraActivityFinalizer" />
    public class AddCommentActivityFinalizer : JiraFinalizerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddCommentActivityFinalizer" /> class.
        /// </summary>
        /// <param name="jiraClient">The jira client.</param>
        public AddCommentActivityFinalizer(IJiraClient jiraClient) : base(jiraClient)
        {
        }

        /// <summary>
        /// Finalizes the activity.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void FinalizeActivity(IFinalizeContext context)
        {
            // Each call maps a command parameter name on the left to a designer display name on
            // the right, so "IssueKey" is filled from "Issue Key".
            context.UseParameterSet("Default")
                .SetParameter("IssueKey").ToParameter("Issue Key")
                .SetParameter("Comment").ToParameter("Comment")
                .SetParameter("Visibility").ToParameter("Visibility")
                .SetParameter("Connection").ToParameter("Connection");
        }
    }
}
