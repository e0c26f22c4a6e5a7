/*
 * Orchestrator activity whose design and execution are carried out by the factory command named
 * "Remove User License", using contexts built by the base class.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    [Activity(@"Remove User License", ShowInputs = true, ShowFilters = false)]
    public class RemoveUserLicense : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            // Resolved by name here and again in Execute, so both literals must match the
            // factory's key.
            var command = CommandFactory.CreateCommand("Remove User License");
            command.Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            var command = CommandFactory.CreateCommand("Remove User License");
            command.Execute(ctx);
        }
    }
}
