/*
 * Exposes attaching a network interface as an Orchestrator activity. Design and run each build a
 * new AttachNetworkInterfaceCommand and pass it the context prepared by ActivityBase, so the
 * command alone decides the inputs, the EC2 call and the outputs.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Activities
{
    using Evmeto.IntegrationPack.Amazon.EC2.Common;
    using Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands;

    using Microsoft.SystemCenter.Orchestrator.Integration;

    [Activity("Attach Network Interface", ShowFilters = false, ShowInputs = true)]
    public class AttachNetworkInterfaceActivity : ActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            var command = new AttachNetworkInterfaceCommand();

            command.Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new AttachNetworkInterfaceCommand();

            command.Execute(executeContext);
        }
    }
}
