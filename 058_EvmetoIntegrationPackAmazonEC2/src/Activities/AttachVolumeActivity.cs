/*
 * Exposes attaching a volume as an Orchestrator activity. Design and run each create their own
 * AttachVolumeCommand and give it the context from ActivityBase, so no state is kept between the
 * two instances.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Activities
{
    using Evmeto.IntegrationPack.Amazon.EC2.Common;
    using Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands;

    using Microsoft.SystemCenter.Orchestrator.Integration;

    [Activity("Attach Volume", ShowFilters = false, ShowInputs = true)]
    public class AttachVolumeActivity : ActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            var command = new AttachVolumeCommand();

            command.Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new AttachVolumeCommand();

            command.Execute(executeContext);
        }
    }
}
