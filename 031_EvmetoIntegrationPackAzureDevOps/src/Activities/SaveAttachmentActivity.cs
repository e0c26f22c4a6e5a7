/*
 * Orchestrator activity for saving attachments. It forwards design and execution to a new
 * SaveAttachmentCommand each time, relying on the base class to build the configured client and
 * the matching context.
 */
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Activities
{
    [Activity("Save Attachment Activity", ShowFilters = false, ShowInputs = true)]
    public class SaveAttachmentActivity : MicrosoftTfsActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            var command = new SaveAttachmentCommand();
            command.Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new SaveAttachmentCommand();
            command.Execute(executeContext);
        }
    }
}
