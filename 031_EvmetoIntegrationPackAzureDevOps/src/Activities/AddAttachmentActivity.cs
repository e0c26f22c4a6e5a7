/*
 * Orchestrator activity for adding an attachment. Both the design and run entry points create a
 * new AddAttachmentCommand and hand it the context built by MicrosoftTfsActivityBase, which owns
 * the configuration, client setup and license check.
 */
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Activities
{
    [Activity("Add Attachment", ShowFilters = false, ShowInputs = true)]
    public class AddAttachmentActivity : MicrosoftTfsActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            var command = new AddAttachmentCommand();
            command.Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new AddAttachmentCommand();
            command.Execute(executeContext);
        }
    }
}
