/*
 * Copies an EBS snapshot from a source region, with an optional description. It publishes the new
 * snapshot's ID as Copy Snapshot ID.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CopySnapshotCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Source Snapshot ID");
            // The source region comes from the region browser and is sent as text.
            context.WithInput("Source Region").WithRegionBrowser();
            context.WithInput("Description").Optional();

            context.WithOutput("Copy Snapshot ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new CopySnapshotRequest
            {
                Description = context["Description"].AsString(),
                SourceRegion = context["Source Region"].AsString(),
                SourceSnapshotId = context["Source Snapshot ID"].AsString()
            };

            var response = context.CopySnapshot(request);
            // The response's SnapshotId identifies the copy, which is different from the Source
            // Snapshot ID input.
            context.Publish("Copy Snapshot ID", response.SnapshotId);

            return response.ResponseMetadata;
        }
    }
}
