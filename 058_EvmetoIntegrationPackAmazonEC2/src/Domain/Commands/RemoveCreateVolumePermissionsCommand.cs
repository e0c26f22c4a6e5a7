/*
 * Takes away other accounts' right to create volumes from a snapshot. It sends a
 * ModifySnapshotAttribute request with the createVolumePermission attribute and the remove
 * operation, and returns only the response metadata.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class RemoveCreateVolumePermissionsCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Snapshot ID");
            context.WithInput("AWS Account Number");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // AWS Account Number is read as a list, so several accounts can be removed in one
            // call.
            var request = new ModifySnapshotAttributeRequest
            {
                Attribute = "createVolumePermission",
                SnapshotId = context["Snapshot ID"].AsString(),
                UserIds = context["AWS Account Number"].AsStringList(),
                OperationType = "remove"
            };
            var response = context.ModifySnapshotAttribute(request);

            return response.ResponseMetadata;
        }
    }
}
