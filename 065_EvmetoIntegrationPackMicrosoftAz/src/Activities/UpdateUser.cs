/*
 * Exposes the "Update User" activity by passing both Design and Execute to the command that
 * CommandFactory returns for that name, with the context handed on unchanged. The same name is
 * written out as a literal three times here and matches Display.UpdateUser.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    [Activity("Update User", ShowInputs = true, ShowFilters = false)]
    public class UpdateUser : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Update User").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Update User").Execute(ctx);
        }
    }
}
