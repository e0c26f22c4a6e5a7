/*
 * Monitor Alert History activity, marked ActivityMonitor with ShowFilters on. It delegates to the
 * command for Display.MonitorAlertHistory and caches its execute command on this instance after
 * first use.
 */
using Evmeto.IntegrationPack.SolarWinds.Command;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Strings;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Activities
{
    /// <summary>
    /// The designer name comes from this literal, not from Display.MonitorAlertHistory, so renaming
    /// the constant changes the command key without renaming the activity.
    /// </summary>
    [Activity("Monitor AlertHistory History", ShowFilters = true)]
    [ActivityMonitor]
    public class MonitorAlertHistory : ActivityBase
    {
        private IActivityCmd _executeCommand;

        protected override void Design(IDesignContext ctx)
        {
            var request = CommandFactory.CreateCommand(Display.MonitorAlertHistory);

            request.Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            if (_executeCommand == null)
            {
                _executeCommand = CommandFactory.CreateCommand(Display.MonitorAlertHistory);
            }

            _executeCommand.Execute(ctx);
        }
    }
}
