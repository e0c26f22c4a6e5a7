/*
 * Maps the designer's labelled parameters onto the "Default" parameter set at finalize time, so
 * each runtime name such as IssueKey receives the value entered under its matching label such as
 * "Issue Key".
 */
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public class AddWatcherActivityFinalizer : JiraFinalizerBase
    {
        public AddWatcherActivityFinalizer(IJiraClient jiraClient) : base(jiraClient)
        {
        }
        public override void FinalizeActivity(IFinalizeContext context)
        {
            context
                .UseParameterSet("Default")
                .SetParameter("IssueKey").ToParameter("Issue Key")
                .SetParameter("Watcher").ToParameter("Watcher")
                .SetParameter("Connection").ToParameter("Connection");
        }
    }
}
