/*
 * Orchestrator activity that creates a work item by handing all work to CreateWorkItemCommand.
 * Design and execution each get a new command, so nothing set during design carries into a run;
 * the base class supplies client and context.
 */
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Activities
{
    [Activity("Create Work Item", ShowFilters = false, ShowInputs = true)]
    public class CreateWorkItemActivity : MicrosoftTfsActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            var command = new CreateWorkItemCommand();
            command.Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new CreateWorkItemCommand();
            command.Execute(executeContext);
        }
    }
}
