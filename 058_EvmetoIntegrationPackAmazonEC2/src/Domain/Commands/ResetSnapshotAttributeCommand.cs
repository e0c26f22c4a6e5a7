/*
 * Resets the create-volume permission of an EBS snapshot, given only the snapshot ID, and returns
 * the response metadata.
 */
using System;
using Amazon.EC2;
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
	public class ResetSnapshotAttributeCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Snapshot ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var snapshotId = context["Snapshot ID"].AsString();

            // SnapshotAttributeName is built from the fixed string "createVolumePermission", so
            // the reset always targets that attribute and no design input can change it.
            var request = new ResetSnapshotAttributeRequest
            {
                Attribute = new SnapshotAttributeName("createVolumePermission"),
                SnapshotId = snapshotId
            };

            var response = context.ResetSnapshotAttribute(request);
            return response.ResponseMetadata;
        }
    }
}
