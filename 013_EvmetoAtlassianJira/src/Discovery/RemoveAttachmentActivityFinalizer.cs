/*
 * Binds the remove-attachment Default parameter set. AttachmentId is filled from the designer's
 * 'Attachment ID' input and Connection from 'Connection', and both strings must match the
 * designer.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <inheritdoc />
    public class RemoveAttachmentActivityFinalizer : JiraFinalizerBase
    {
        /// <inheritdoc />
        public RemoveAttachmentActivityFinalizer(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void FinalizeActivity(IFinalizeContext context)
        {
            context.UseParameterSet("Default")
                .SetParameter("AttachmentId")    .ToParameter("Attachment ID")
                .SetParameter("Connection").ToParameter("Connection");
        }
    }
}
