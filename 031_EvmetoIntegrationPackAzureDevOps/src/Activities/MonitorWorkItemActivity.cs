/*
 * Orchestrator activity for monitoring a work item. Each design or run call creates a new
 * MonitorWorkItemCommand and delegates to it, with MicrosoftTfsActivityBase supplying client,
 * license check and context.
 */
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Activities
{
    [Activity("Monitor Work Item", ShowFilters = false, ShowInputs = true)]
    public class MonitorWorkItemActivity : MicrosoftTfsActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            var command = new MonitorWorkItemCommand();
            command.Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new MonitorWorkItemCommand();
            command.Execute(executeContext);
        }
    }
}
