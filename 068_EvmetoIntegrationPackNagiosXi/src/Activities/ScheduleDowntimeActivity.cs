/*
 * Orchestrator activity that hands design and execution to the factory's "Schedule Downtime"
 * command, creating a new command on every call. The base class supplies the contexts, license
 * check and validated connection settings.
 */
using Evmeto.IntegrationPack.NagiosXi.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities
{
    [Activity("Schedule Downtime", ShowInputs = true, ShowFilters = true)]
    public class ScheduleDowntimeActivity : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Schedule Downtime").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Schedule Downtime").Execute(ctx);
        }
    }
}
