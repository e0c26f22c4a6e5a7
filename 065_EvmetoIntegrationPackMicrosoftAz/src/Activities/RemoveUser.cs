/*
 * Orchestrator activity that delegates design and execution to the factory command "Remove User";
 * the base class provides both contexts.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    [Activity(@"Remove User", ShowInputs = true, ShowFilters = false)]
    public class RemoveUser : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            // The command is looked up by name here and again in Execute; both strings must name
            // the same command.
            var command = CommandFactory.CreateCommand("Remove User");
            command.Design(ctx);
        }
        protected override void Execute(IExecuteContext ctx)
        {
            var command = CommandFactory.CreateCommand("Remove User");
            command.Execute(ctx);
        }

    }
}
