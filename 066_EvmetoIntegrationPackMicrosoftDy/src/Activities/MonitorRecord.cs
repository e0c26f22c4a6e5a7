/*
 * Monitor activity that hands both its design and its execution to the command CommandFactory
 * builds for the name "Monitor Record". Design builds a fresh command on each call.
 */
using Evmeto.IntegrationPack.Microsoft.Dynamics.Command;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Activities
{
    [Activity("Monitor Record", ShowFilters = true)]
    [ActivityMonitor]
    public class MonitorRecord : ActivityBase
    {
        private IActivityCmd _executeCommand;

        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Monitor Record").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            // The command is built on the first Execute only, and later Execute calls on this
            // instance reuse that same object.
            if(_executeCommand == null) {
                _executeCommand = CommandFactory.CreateCommand("Monitor Record");
            }
            _executeCommand.Execute(ctx);
        }
    }
}
