/*
 * Grants one or more AWS accounts permission to create volumes from an EBS snapshot. DoDesign
 * declares two named inputs, and DoExecute reads them back with the same keys. It then sends a
 * ModifySnapshotAttributeRequest with an "add" operation and returns the call's response metadata.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AddCreateVolumePermissionsCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Snapshot ID");
            // The account input is read as a list of strings, so one request can grant several
            // accounts.
            context.WithInput("AWS Account Number");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new ModifySnapshotAttributeRequest
            {
                Attribute = SnapshotAttributeName.CreateVolumePermission,
                SnapshotId = context["Snapshot ID"].AsString(),
                UserIds = context["AWS Account Number"].AsStringList(),
                OperationType = new OperationType("add")
            };

            return context.ModifySnapshotAttribute(request).ResponseMetadata;
        }
    }
}
