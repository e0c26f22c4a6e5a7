/*
 * Exposes the "Update User UPN" activity: Design and Execute each ask CommandFactory for the
 * command of that name and forward the context to it. The name is a literal that matches
 * Display.UpdateUserUpn rather than a reference to it.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    [Activity("Update User UPN", ShowInputs = true, ShowFilters = false)]
    public class UpdateUserUpn : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Update User UPN").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Update User UPN").Execute(ctx);
        }
    }
}
