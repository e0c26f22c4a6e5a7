/*
 * Detaches an EBS volume from an instance. DoDesign declares the inputs a user fills in and the
 * values published back. DoExecute reads those same names from the context, sends one DetachVolume
 * call and publishes the fields of the returned attachment. Both methods key values by the same
 * strings, so renaming a field means changing it in both places.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DetachVolumeCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Volume ID");
            context.WithInput("Instance ID");
            context.WithInput("Device Name").Optional();
            // Force defaults to true, so the detach is forced unless the user clears it.
            context.WithInput("Force").Optional().WithDefault(true).WithBooleanBrowser();

            context.WithOutput("Volume ID");
            context.WithOutput("Instance ID");
            context.WithOutput("Device Name");
            context.WithOutput("Status");
            context.WithOutput("Attach Time").AsDateTime();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DetachVolumeRequest
            {
                Device = context["Device Name"].AsString(),
                Force = context["Force"].AsBoolean(),
                InstanceId = context["Instance ID"].AsString(),
                VolumeId = context["Volume ID"].AsString()
            };

            var response = context.DetachVolume(request);
            // Outputs come from the attachment in the response rather than from the inputs, so
            // Device Name is published even when it was left blank on input.
            var attachment = response.Attachment;

            context.Publish("Volume ID", attachment.VolumeId);
            context.Publish("Instance ID", attachment.InstanceId);
            context.Publish("Device Name", attachment.Device);
            context.Publish("Status", attachment.State);
            context.Publish("Attach Time", attachment.AttachTime);

            return response.ResponseMetadata;
        }
    }
}
