/*
 * Attaches an EBS volume to an instance under a device name and publishes the attachment details.
 * Every output is read from the response's Attachment rather than from the inputs. Volume ID,
 * Instance ID and Device Name therefore show what EC2 reports.
 */
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AttachVolumeCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Volume ID");
            context.WithInput("Instance ID");
            context.WithInput("Device Name");

            context.WithOutput("Volume ID");
            context.WithOutput("Instance ID");
            context.WithOutput("Device Name");
            context.WithOutput("Status");
            // Declared as a date-time output to match the AttachTime value published from the
            // attachment.
            context.WithOutput("Attach Time").AsDateTime();
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new AttachVolumeRequest
            {
                VolumeId = context["Volume ID"].AsString(),
                InstanceId = context["Instance ID"].AsString(),
                Device = context["Device Name"].AsString()
            };

            var response = context.AttachVolume(request);
            var attachment = response.Attachment;

            context.Publish("Volume ID", attachment.VolumeId);
            context.Publish("Instance ID", attachment.InstanceId);
            context.Publish("Device Name", attachment.Device);
            // This is the state returned by this call, which may not yet be the final attached
            // state.
            context.Publish("Status", attachment.State);
            context.Publish("Attach Time", attachment.AttachTime);

            return response.ResponseMetadata;
        }
    }
}
