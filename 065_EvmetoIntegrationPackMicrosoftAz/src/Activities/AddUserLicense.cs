/*
 * Orchestrator activity whose design and execution are both carried out by the factory command
 * named "Add User License", using contexts built by the base class.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    [Activity(@"Add User License", ShowInputs = true, ShowFilters = false)]
    public class AddUserLicense : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            // The name is resolved here and again in Execute, so both literals have to match the
            // factory's key.
            var command = CommandFactory.CreateCommand("Add User License");
            command.Design(ctx);
        }
        protected override void Execute(IExecuteContext ctx)
        {
            var command = CommandFactory.CreateCommand("Add User License");
            command.Execute(ctx);
        }

    }
}
