/*
 * Exposes rebooting an instance as an Orchestrator activity by handing both the design and execute
 * phases to a RebootInstanceCommand.
 */
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Amazon.EC2.Activities
{
    [Activity("Reboot Instance", ShowInputs = true, ShowFilters = false)]
    public class RebootInstanceActivity : ActivityBase
    {
        /// <summary>
        /// A new command is built in each phase, so nothing kept on a command during Design is
        /// still there for Execute.
        /// </summary>
        protected override void Design(IDesignContext designContext)
        {
            var command = new RebootInstanceCommand();

            command.Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new RebootInstanceCommand();

            command.Execute(executeContext);
        }
    }
}
