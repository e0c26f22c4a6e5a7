using Evmeto.Atlassian.Jira.Domain;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides the activity finalizer for Set-JiraIssue.
    /// </summary>
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.JiraFinalizerBase" />
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.IJiraActivityFinalizer" />
    public class SetIssueActivityFinalizer : JiraFinalizerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetIssueActivityFinalizer" /> class.
        /// </summary>
        /// <param name="jiraClient">The jira client.</param>
        public SetIssueActivityFinalizer(IJiraClient jiraClient) : base(jiraClient)
        {
        }

        /// <summary>
        /// Finalizes the activity.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void FinalizeActivity(IFinalizeContext context)
        {
            // The field metadata is read from the server at finalize time as well, so the server
            // must be reachable when finalizing.
            var formatProvider = new JiraFieldMetaFormatProvider(DiscoverSetIssue());

            context.UseParameterSet("Default")
                .SetParameter("IssueKey").ToParameter("Issue Key")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("Values").ToHashTableExpression(formatProvider);
        }
    }
}
