/*
 * Exposes creating a snapshot as an Orchestrator activity. Design and run each build a fresh
 * CreateSnapshotCommand and hand it the context from ActivityBase, so the command alone decides
 * inputs and the EC2 call.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Activities
{
    using Evmeto.IntegrationPack.Amazon.EC2.Common;
    using Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands;

    using Microsoft.SystemCenter.Orchestrator.Integration;

    [Activity("Create Snapshot", ShowFilters = false, ShowInputs = true)]
    public class CreateSnapshotActivity : ActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            var command = new CreateSnapshotCommand();

            command.Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new CreateSnapshotCommand();

            command.Execute(executeContext);
        }
    }
}
