/*
 * Orchestrator activity that delegates design and execution to the factory command named "Add
 * User"; contexts come from the base class.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    [Activity(@"Add User", ShowInputs = true, ShowFilters = false)]
    public class AddUser : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            // The command is looked up by name here and again in Execute; both strings must name
            // the same command.
            var command = CommandFactory.CreateCommand("Add User");
            command.Design(ctx);
        }
        protected override void Execute(IExecuteContext ctx)
        {
            var command = CommandFactory.CreateCommand("Add User");
            command.Execute(ctx);
        }

    }
}
