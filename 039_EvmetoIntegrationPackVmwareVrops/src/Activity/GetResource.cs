/*
 * Orchestrator activity "Get Resource". Design and Execute each ask CommandFactory for the command
 * of that name and run it on the context that ActivityBase builds around the vROps service.
 */
using Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Activity
{
    [Activity("Get Resource")]
    public class GetResource : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Get Resource").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Get Resource").Execute(ctx);
        }
    }
}
