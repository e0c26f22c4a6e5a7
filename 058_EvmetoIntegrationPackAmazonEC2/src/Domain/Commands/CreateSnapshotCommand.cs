/*
 * Starts a snapshot of an EBS volume and publishes the snapshot's ID, volume, state, start time,
 * progress, owner, size and description from the create response. Start time is declared as a
 * date-time output and progress and size as number outputs, while the other outputs are left
 * untyped.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateSnapshotCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Volume ID");
            context.WithInput("Description").Optional();

            context.WithOutput("Snapshot ID");
            context.WithOutput("Volume ID");
            context.WithOutput("Status");
            context.WithOutput("Started").AsDateTime();
            context.WithOutput("Progress").AsNumber();
            context.WithOutput("Owner");
            context.WithOutput("Capacity (GiB)").AsNumber();
            context.WithOutput("Description");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
#pragma warning disable 618
            var request = new CreateSnapshotRequest
                              {
                                  Description = context["Description"].AsString(),
                                  VolumeId = context["Volume ID"].AsString()
                              };

            var response = context.CreateSnapshot(request);
            Snapshot snapshot = response.Snapshot;

            context.Publish("Snapshot ID", snapshot.SnapshotId);
            context.Publish("Volume ID", snapshot.VolumeId);
            // The snapshot's State is published under the "Status" name, and later VolumeSize is
            // published under "Capacity (GiB)".
            context.Publish("Status", snapshot.State);
            context.Publish("Started", snapshot.StartTime);
            context.Publish("Progress", snapshot.Progress);
            context.Publish("Owner", snapshot.OwnerId);
            context.Publish("Capacity (GiB)", snapshot.VolumeSize);
            context.Publish("Description", snapshot.Description);

            return response.ResponseMetadata;
#pragma warning restore 618
        }
    }
}
