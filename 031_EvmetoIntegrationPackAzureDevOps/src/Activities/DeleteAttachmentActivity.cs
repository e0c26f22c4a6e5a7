/*
 * Orchestrator activity for deleting an attachment. Design and execution each build a fresh
 * DeleteAttachmentCommand and pass it the context that MicrosoftTfsActivityBase creates from the
 * shared configuration, so this class keeps no state of its own.
 */
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Activities
{
    [Activity("Delete Attachment", ShowFilters = false, ShowInputs = true)]
    public class DeleteAttachmentActivity : MicrosoftTfsActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            var command = new DeleteAttachmentCommand();
            command.Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new DeleteAttachmentCommand();
            command.Execute(executeContext);
        }
    }
}
