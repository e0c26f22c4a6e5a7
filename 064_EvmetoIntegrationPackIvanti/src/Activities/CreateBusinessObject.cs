/*
 * Create Business Object activity. Design and Execute each ask CommandFactory for the command
 * keyed by the activity's display name, so every call gets a new command and none is shared
 * between the two phases.
 */
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Domain.Command;
using Evmeto.IntegrationPack.Ivanti.Domain.Strings;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Activities
{
    [Activity(Display.CreateBusinessObject)]
    public class CreateBusinessObject : ActivityBase
    {
        protected override void Design(IDesignContext ctx) =>
            CommandFactory.CreateCommand(Display.CreateBusinessObject).Design(ctx);

        protected override void Execute(IExecuteContext ctx) =>
            CommandFactory.CreateCommand(Display.CreateBusinessObject).Execute(ctx);
    }
}
