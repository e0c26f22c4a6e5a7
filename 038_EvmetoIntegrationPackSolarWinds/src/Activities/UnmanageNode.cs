/*
 * Un-Manage Node activity with ShowFilters off. All work is done by the command that
 * CommandFactory returns for Display.UnmanageNode, which receives each context as passed in.
 */
using Evmeto.IntegrationPack.SolarWinds.Command;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Strings;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Activities
{
    [Activity(Display.UnmanageNode, ShowFilters = false)]
    public class UnmanageNode : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            var request = CommandFactory.CreateCommand(Display.UnmanageNode);

            request.Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            // The command is created per call rather than cached.
            var request = CommandFactory.CreateCommand(Display.UnmanageNode);

            request.Execute(ctx);
        }
    }
}
