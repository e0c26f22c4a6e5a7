/*
 * Monitor activity for alarms. Design builds a fresh command each time, while Execute creates its
 * command on the first run and reuses it on later runs of the same instance, so any state the
 * command keeps carries across runs.
 */
using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;
using Evmeto.IntegrationPack.Cisco.Pi.Domain;
using Evmeto.IntegrationPack.Cisco.Pi.Domain.Command;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Activities
{
    [Activity("Monitor Alarms", ShowInputs = true, ShowFilters = true)]
    [ActivityMonitor]
    public class MonitorAlarms : ActivityBase
    {
        /// <summary>
        /// Null until the first Execute; Design neither sets nor reads it.
        /// </summary>
        private IActivityCmd _executeCommand = null;

        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Monitor Alarms").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            if (_executeCommand == null)
            {
                _executeCommand = CommandFactory.CreateCommand("Monitor Alarms");
            }
            _executeCommand.Execute(ctx);
        }
    }
}
