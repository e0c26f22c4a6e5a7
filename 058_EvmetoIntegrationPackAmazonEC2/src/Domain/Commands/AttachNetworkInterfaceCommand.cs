/*
 * Attaches a network interface to an instance at a given device index. It publishes the attachment
 * ID that EC2 returns, which identifies this attachment in later calls.
 */
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AttachNetworkInterfaceCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Network Interface ID");
            context.WithInput("Instance ID");
            // Device Index is read as a 32-bit integer. Index 0 is the instance's primary
            // interface, so an added interface uses 1 or higher.
            context.WithInput("Device Index");

            context.WithOutput("Attachment ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new AttachNetworkInterfaceRequest
            {
                DeviceIndex = context["Device Index"].AsInt32(),
                InstanceId = context["Instance ID"].AsString(),
                NetworkInterfaceId = context["Network Interface ID"].AsString()
            };

            var response = context.AttachNetworkInterface(request);
            context.Publish("Attachment ID", response.AttachmentId);

            return response.ResponseMetadata;
        }
    }
}
