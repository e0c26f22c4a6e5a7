/*
 * Exposes the "Update User Password" activity: Design and Execute each look up the command of that
 * name through CommandFactory and forward the context to it. The literal name matches
 * Display.UpdateUserPassword, but it is spelled out here rather than taken from that constant.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    [Activity("Update User Password", ShowInputs = true, ShowFilters = false)]
    public class UpdateUserPassword : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Update User Password").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Update User Password").Execute(ctx);
        }
    }
}
