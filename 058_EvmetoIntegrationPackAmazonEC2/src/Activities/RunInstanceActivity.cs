/*
 * Exposes launching instances as an Orchestrator activity, with each phase delegated to a
 * RunInstanceCommand that supplies the inputs and does the work.
 */
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Amazon.EC2.Activities
{
    [Activity("Launch Instances", ShowInputs = true, ShowFilters = false)]
    public class RunInstanceActivity : ActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            var command = new RunInstanceCommand();

            command.Design(designContext);
        }

        /// <summary>
        /// Execute builds its own command and keeps no state from the one used in Design.
        /// </summary>
        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new RunInstanceCommand();

            command.Execute(executeContext);
        }
    }
}
