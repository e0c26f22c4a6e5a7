/*
 * Activity that lists devices: both Design and Execute delegate to the command CommandFactory
 * builds for "Get Devices", creating a new command on every call, so no command state survives
 * between design, one run and the next.
 */
using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;
using Evmeto.IntegrationPack.Cisco.Pi.Domain;
using Evmeto.IntegrationPack.Cisco.Pi.Domain.Command;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Activities
{
    [Activity("Get Devices", ShowInputs = true, ShowFilters = true)]
    public class GetDevices : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Get Devices").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Get Devices").Execute(ctx);
        }
    }
}
