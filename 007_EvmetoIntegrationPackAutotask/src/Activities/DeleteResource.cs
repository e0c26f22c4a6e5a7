/*
 * Exposes the Delete Resource activity and delegates its designer setup and its run to the command
 * CommandFactory builds for that display name.
 */
using Evmeto.IntegrationPack.Autotask.Context;
using Evmeto.IntegrationPack.Autotask.Domain;
using Evmeto.IntegrationPack.Autotask.Domain.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Autotask.Activities
{
    [Activity(Display.DeleteResource)]
    public class DeleteResource : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            // Design and Execute each request a separate command.
            CommandFactory.CreateCommand(Display.DeleteResource).Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand(Display.DeleteResource).Execute(ctx);
        }
    }
}
