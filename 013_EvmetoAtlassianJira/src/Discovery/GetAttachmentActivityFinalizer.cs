/*
 * Binds the get-attachment Default parameter set. IssueKey is filled from the designer's 'Issue
 * Key' input and Connection from 'Connection', and these strings must match the names the designer
 * declares.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <inheritdoc />
    public class GetAttachmentActivityFinalizer : JiraFinalizerBase
    {
        /// <inheritdoc />
        public GetAttachmentActivityFinalizer(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void FinalizeActivity(IFinalizeContext context)
        {
            context.UseParameterSet("Default")
                .SetParameter("IssueKey")        .ToParameter("Issue Key")
                .SetParameter("Connection").ToParameter("Connection");
        }
    }
}
