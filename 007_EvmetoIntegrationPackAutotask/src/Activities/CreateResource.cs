/*
 * Exposes the Create Resource activity to Orchestrator and hands both design and execution to the
 * command that CommandFactory returns for that display name.
 */
using Evmeto.IntegrationPack.Autotask.Context;
using Evmeto.IntegrationPack.Autotask.Domain;
using Evmeto.IntegrationPack.Autotask.Domain.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Autotask.Activities
{
    [Activity(Display.CreateResource)]
    public class CreateResource : ActivityBase
    {
        /// <summary>
        /// Each call asks the factory for its own command.
        /// </summary>
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand(Display.CreateResource).Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand(Display.CreateResource).Execute(ctx);
        }
    }
}
