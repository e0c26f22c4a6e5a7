/*
 * Orchestrator activity for reading a work item. Design and execution each create a new
 * GetWorkItemCommand and give it the context prepared by MicrosoftTfsActivityBase from the shared
 * connection configuration.
 */
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Activities
{
    [Activity("Get Work Item", ShowFilters = false, ShowInputs = true)]
    public class GetWorkItemActivity : MicrosoftTfsActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            var command = new GetWorkItemCommand();
            command.Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new GetWorkItemCommand();
            command.Execute(executeContext);
        }
    }
}
