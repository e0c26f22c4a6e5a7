/*
 * Exposes creating a volume as an Orchestrator activity. Design and run each build a fresh
 * CreateVolumeCommand and hand it the context from ActivityBase, so the command alone decides
 * inputs, outputs and the EC2 call.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Activities
{
    using Evmeto.IntegrationPack.Amazon.EC2.Common;
    using Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands;

    using Microsoft.SystemCenter.Orchestrator.Integration;

    [Activity("Create Volume", ShowFilters = false, ShowInputs = true)]
    public class CreateVolumeActivity : ActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            var command = new CreateVolumeCommand();

            command.Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new CreateVolumeCommand();

            command.Execute(executeContext);
        }
    }
}
