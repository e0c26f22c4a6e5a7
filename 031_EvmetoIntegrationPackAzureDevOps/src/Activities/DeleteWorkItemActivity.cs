/*
 * Orchestrator activity for deleting a work item. It only forwards the design and run calls to a
 * new DeleteWorkItemCommand each time, while the base class validates settings, builds the client
 * and wraps the Orchestrator objects.
 */
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Activities
{
    [Activity("Delete Work Item", ShowFilters = false, ShowInputs = true)]
    public class DeleteWorkItemActivity : MicrosoftTfsActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            var command = new DeleteWorkItemCommand();
            command.Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new DeleteWorkItemCommand();
            command.Execute(executeContext);
        }
    }
}
