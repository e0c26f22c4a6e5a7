/*
 * Orchestrator activity that delegates design and execution to the factory command "Get Users";
 * contexts are built by the base class.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    /// <summary>
    /// Filters are hidden for this activity, unlike the group activities.
    /// </summary>
    [Activity(@"Get Users", ShowInputs = true, ShowFilters = false)]
    public class GetUsers : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            var command = CommandFactory.CreateCommand("Get Users");
            command.Design(ctx);
        }
        protected override void Execute(IExecuteContext ctx)
        {
            var command = CommandFactory.CreateCommand("Get Users");
            command.Execute(ctx);
        }
    }
}
