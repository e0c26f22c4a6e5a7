/*
 * Binds the get-transition Default parameter set. IssueKey is filled from the designer's 'Issue
 * Key' input and Connection from 'Connection', and both strings must match the designer.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <inheritdoc />
    public class GetTransitionActivityFinalizer : JiraFinalizerBase
    {
        /// <inheritdoc />
        public GetTransitionActivityFinalizer(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void FinalizeActivity(IFinalizeContext context)
        {
            context.UseParameterSet("Default")
                .SetParameter("IssueKey")        .ToParameter("Issue Key")
                .SetParameter("Connection").ToParameter("Connection");
        }
    }
}
