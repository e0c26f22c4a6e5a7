/*
 * Monitor Business Object activity, marked as a monitor. Design builds a new command each time.
 * Execute creates its command once and keeps it in a field, so repeated Execute calls on the same
 * activity instance share one command and any state it holds.
 */
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Domain.Command;
using Evmeto.IntegrationPack.Ivanti.Domain.Strings;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Activities
{
    [Activity(Display.MonitorBusinessObject), ActivityMonitor]
    public class MonitorBusinessObject : ActivityBase
    {
        private IActivityCmd _executeCommand;

        protected override void Design(IDesignContext ctx) =>
            CommandFactory.CreateCommand(Display.MonitorBusinessObject).Design(ctx);

        protected override void Execute(IExecuteContext ctx)
        {
            if (_executeCommand == null)
            {
                _executeCommand = CommandFactory.CreateCommand(Display.MonitorBusinessObject);
            }
            _executeCommand.Execute(ctx);
        }
    }
}
