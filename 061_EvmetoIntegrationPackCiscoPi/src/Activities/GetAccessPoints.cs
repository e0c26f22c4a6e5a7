/*
 * Activity that lists access points: both Design and Execute delegate to the command
 * CommandFactory builds for "Get Access Points", creating a new command on every call, so no
 * command state carries between calls.
 */
using Evmeto.IntegrationPack.Cisco.Pi.Domain;
using Evmeto.IntegrationPack.Cisco.Pi.Domain.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Activities
{
    [Activity("Get Access Points", ShowInputs = true, ShowFilters = true)]
    public class GetAccessPoints : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Get Access Points").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Get Access Points").Execute(ctx);
        }
    }
}
