/*
 * Deletes an EC2 snapshot whose ID comes from the single input declared in DoDesign, returning the
 * response metadata.
 */
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeleteSnapshotCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Snapshot ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteSnapshotRequest
            {
                // Only the snapshot ID is set on the request; every other field is left at its
                // default.
                SnapshotId = context["Snapshot ID"].AsString()
            };

            var response = context.DeleteSnapshot(request);
            return response.ResponseMetadata;
        }
    }
}
