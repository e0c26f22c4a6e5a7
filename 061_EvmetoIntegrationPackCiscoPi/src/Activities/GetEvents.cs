/*
 * Activity that lists events: both Design and Execute delegate to the command CommandFactory
 * builds for "Get Events", creating a new command on every call, so no command state survives from
 * one run to the next.
 */
using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;
using Evmeto.IntegrationPack.Cisco.Pi.Domain;
using Evmeto.IntegrationPack.Cisco.Pi.Domain.Command;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Activities
{
    [Activity("Get Events", ShowInputs = true, ShowFilters = true)]
    public class GetEvents : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Get Events").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Get Events").Execute(ctx);
        }
    }
}
