/*
 * Get Node activity with ShowFilters on. It forwards its design and execute contexts to the
 * command that CommandFactory gives for Display.GetNode.
 */
using Evmeto.IntegrationPack.SolarWinds.Command;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Strings;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Activities
{
    [Activity(Display.GetNode, ShowFilters = true)]
    public class GetNode : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            var request = CommandFactory.CreateCommand(Display.GetNode);

            request.Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            // The command is created per call, so it must rebuild anything it needs from ctx.
            var request = CommandFactory.CreateCommand(Display.GetNode);

            request.Execute(ctx);
        }
    }
}
