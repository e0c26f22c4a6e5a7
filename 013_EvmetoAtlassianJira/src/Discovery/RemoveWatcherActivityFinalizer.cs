using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides the activity finalizer for Remove-JiraIssueWatcher.
    /// </summary>
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.JiraFinalizerBase" />
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.IJiraActivityFinalizer" />
    public class RemoveWatcherActivityFinalizer : JiraFinalizerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveWatcherActivityFinalizer" /> class.
        /// </summary>
        /// <param name="jiraClient">The jira client.</param>
        public RemoveWatcherActivityFinalizer(IJiraClient jiraClient) : base(jiraClient)
        {
        }

        /// <summary>
        /// Finalizes the activity.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void FinalizeActivity(IFinalizeContext context)
        {
            // The right-hand names must match the designer display names exactly, including case
            // and spacing.
            context.UseParameterSet("Default")
                .SetParameter("IssueKey").ToParameter("Issue Key")
                .SetParameter("Watcher").ToParameter("Watcher")
                .SetParameter("Connection").ToParameter("Connection");
        }
    }
}
