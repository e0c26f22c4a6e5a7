/*
 * Monitor Alert activity, marked ActivityMonitor with ShowFilters on, that delegates to the
 * command for Display.MonitorAlert. Unlike the plain activities, it keeps its execute command
 * between runs.
 */
using Evmeto.IntegrationPack.SolarWinds.Command;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Strings;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Activities
{
    [Activity(Display.MonitorAlert, ShowFilters = true)]
    [ActivityMonitor]
    public class MonitorAlert : ActivityBase
    {
        /// <summary>
        /// Null until the first Execute, then reused. Any state the command holds therefore lasts
        /// for the life of this instance, while Design still builds a throwaway command.
        /// </summary>
        private IActivityCmd _executeCommand;

        protected override void Design(IDesignContext ctx)
        {
            var request = CommandFactory.CreateCommand(Display.MonitorAlert);

            request.Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            if (_executeCommand == null)
            {
                _executeCommand = CommandFactory.CreateCommand(Display.MonitorAlert);
            }

            _executeCommand.Execute(ctx);
        }
    }
}
