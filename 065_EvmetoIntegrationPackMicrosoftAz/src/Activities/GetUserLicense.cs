/*
 * Orchestrator activity whose design and execution go to the factory command named "Get User
 * License", using contexts created by the base class.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    [Activity(@"Get User License", ShowInputs = true, ShowFilters = false)]
    public class GetUserLicense : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            // Resolved by name here and again in Execute, so the two literals must stay identical.
            var command = CommandFactory.CreateCommand("Get User License");
            command.Design(ctx);
        }
        protected override void Execute(IExecuteContext ctx)
        {
            var command = CommandFactory.CreateCommand("Get User License");
            command.Execute(ctx);
        }
    }
}
