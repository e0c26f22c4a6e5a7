/*
 * Binds the get-watcher Default parameter set. IssueKey is filled from the designer's 'Issue Key'
 * input and Connection from 'Connection', and these must match the designer's names.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <inheritdoc />
    public class GetWatcherActivityFinalizer : JiraFinalizerBase            
    {
        /// <inheritdoc />
        public GetWatcherActivityFinalizer(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void FinalizeActivity(IFinalizeContext context)
        {
            context.UseParameterSet("Default")
                .SetParameter("IssueKey").ToParameter("Issue Key")
                .SetParameter("Connection").ToParameter("Connection");
        }
    }
}
