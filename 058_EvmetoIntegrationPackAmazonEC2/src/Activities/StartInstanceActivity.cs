/*
 * Exposes starting an instance as an Orchestrator activity, with each phase delegated to a
 * StartInstanceCommand that defines the inputs and carries out the call.
 */
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Amazon.EC2.Activities
{
    [Activity("Start Instance", ShowInputs = true, ShowFilters = false)]
    public class StartInstanceActivity : ActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            var command = new StartInstanceCommand();

            command.Design(designContext);
        }

        /// <summary>
        /// The command used here is a new instance, separate from the one that ran Design.
        /// </summary>
        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new StartInstanceCommand();

            command.Execute(executeContext);
        }
    }
}
