/*
 * Registers a monitor activity whose design and run steps are both handed to the command the
 * factory builds for the "Monitor Record" name, passed a null second argument.
 */
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
using Evmeto.IntegrationPack.Salesforce.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;


namespace Evmeto.IntegrationPack.Salesforce.Activities
{
    [Activity("Monitor Record", ShowFilters = true)]
    [ActivityMonitor]
    public class MonitorRecord : ActivityBase
    {
        private IActivityCmd _executeCommand;

        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Monitor Record", null).Design(ctx);
         }

        protected override void Execute(IExecuteContext ctx)
        {
            // The command is created on the first Execute and reused by later Execute calls on
            // this instance, so any state it holds carries over; Design always builds a fresh one.
            if(_executeCommand == null)
            {
                _executeCommand = CommandFactory.CreateCommand("Monitor Record", null);
            }

            _executeCommand.Execute(ctx);
        }
    }
}
