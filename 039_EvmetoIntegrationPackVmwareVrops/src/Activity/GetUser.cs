/*
 * Orchestrator activity "Get User". Design and Execute each request the command of that name from
 * CommandFactory and run it against the design or execute context supplied by ActivityBase.
 */
using Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Activity
{
    [Activity("Get User")]
    public class GetUser : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Get User").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Get User").Execute(ctx);
        }
    }
}
