/*
 * Orchestrator activity that passes both design and execution to the factory command "Get User";
 * the base class builds the design and execute contexts.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    [Activity(@"Get User", ShowInputs = true, ShowFilters = false)]
    public class GetUser : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            // Looked up by name here and again in Execute; both strings must match the same
            // factory entry.
            var command = CommandFactory.CreateCommand("Get User");
            command.Design(ctx);
        }
        protected override void Execute(IExecuteContext ctx)
        {
            var command = CommandFactory.CreateCommand("Get User");
            command.Execute(ctx);
        }
    }
}
