/*
 * Update Node activity with ShowFilters on. Design and Execute delegate to the command that
 * CommandFactory creates for Display.UpdateNode.
 */
using Evmeto.IntegrationPack.SolarWinds.Command;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Strings;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Activities
{
    [Activity(Display.UpdateNode, ShowFilters = true)]
    public class UpdateNode : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            var request = CommandFactory.CreateCommand(Display.UpdateNode);

            request.Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            // Each Execute builds a separate command, unconnected to the instance made at design
            // time.
            var request = CommandFactory.CreateCommand(Display.UpdateNode);

            request.Execute(ctx);
        }
    }
}
