/*
 * Orchestrator activity that forwards design and execution to a new GetProjectCommand each time.
 * It is the only activity here declared with ShowFilters set to true, so the designer offers
 * filters for it.
 */
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Activities
{
    [Activity("Get Project Activity", ShowFilters = true, ShowInputs = true)]
    public class GetProjectActivity : MicrosoftTfsActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            var command = new GetProjectCommand();
            command.Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new GetProjectCommand();
            command.Execute(executeContext);
        }
    }
}
