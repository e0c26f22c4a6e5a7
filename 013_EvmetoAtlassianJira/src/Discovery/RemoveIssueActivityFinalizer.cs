using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides the activity finalizer for Remove-JiraIssue.
    /// </summary>
    /// <seealso cref="Evmeto.IntegrationModule.Discovery.IActivityFinalizer" />
    public class RemoveIssueActivityFinalizer : JiraFinalizerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveIssueActivityFinalizer" /> class.
        /// </summary>
        /// <param name="jiraClient">The jira client.</param>
        public RemoveIssueActivityFinalizer(IJiraClient jiraClient) : base(jiraClient)
        {
        }
        /// <summary>
        /// Finalizes the activity.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void FinalizeActivity(IFinalizeContext context)
        {
            // "RemoveSubtasks" is filled from "Remove Sub-tasks", which the designer declares as
            // an optional bool.
            context.UseParameterSet("Default")
                .SetParameter("IssueKey").ToParameter("Issue Key")
                .SetParameter("RemoveSubtasks").ToParameter("Remove Sub-tasks")
                .SetParameter("Connection").ToParameter("Connection");
        }
    }
}
