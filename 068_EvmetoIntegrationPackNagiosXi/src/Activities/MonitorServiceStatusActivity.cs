/*
 * Monitor activity that hands design and execution to the factory's "Monitor Service Status"
 * command.
 */
using Evmeto.IntegrationPack.NagiosXi.Domain;
using Evmeto.IntegrationPack.NagiosXi.Domain.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities
{
    [Activity("Monitor Service Status", ShowInputs = true, ShowFilters = true)]
    [ActivityMonitor]
    public class MonitorServiceStatusActivity : ActivityBase
    {
        private IActivityCmd _executeCommand;

        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Monitor Service Status").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            // The command is created lazily on the first Execute and then kept in this field, so
            // repeated runs of this activity instance share it and any state it holds. Design
            // creates a separate command on each call.
            if (_executeCommand == null)
            {
                _executeCommand = CommandFactory.CreateCommand("Monitor Service Status");
            }
            _executeCommand.Execute(ctx);
        }
    }
}
