/*
 * Orchestrator monitor activity "Monitor Alert" with filters shown in the designer. Design asks
 * CommandFactory for the command on each call. Execute creates it once and keeps it in a field, so
 * repeated Execute calls on one activity instance reach the same command object.
 */
using Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Activity
{
    [Activity("Monitor Alert", ShowFilters = true)]
    [ActivityMonitor]
    public class MonitorAlert : ActivityBase
    {
        private IActivityCmd _executeCommand;

        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Monitor Alert").Design(ctx);
        }
        
        protected override void Execute(IExecuteContext ctx)
        {
            // Assigned only while the field is null, so the first Execute creates the command and
            // later calls reuse it.
            _executeCommand ??= CommandFactory.CreateCommand("Monitor Alert");
            _executeCommand.Execute(ctx);
        }
    }
}
