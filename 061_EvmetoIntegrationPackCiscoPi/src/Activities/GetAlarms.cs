/*
 * Activity that lists alarms: both Design and Execute delegate to the command CommandFactory
 * builds for "Get Alarms", creating a new command on every call, so no command state survives from
 * one run to the next.
 */
using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;
using Evmeto.IntegrationPack.Cisco.Pi.Domain;
using Evmeto.IntegrationPack.Cisco.Pi.Domain.Command;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Activities
{
    [Activity("Get Alarms", ShowInputs = true, ShowFilters = true)]
    public class GetAlarms : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Get Alarms").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Get Alarms").Execute(ctx);
        }
    }
}
