/*
 * Creates an AMI from an instance using a name, an optional description and a no-reboot flag. It
 * publishes the new image's ID as AMI ID.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateImageCommand : CommandBase
    {
        private const string InstanceStoreVolume = "Instance Store Volume";
        private const string AmazonEbsVolume = "EBS Volume";

        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");
            context.WithInput("AMI Name");
            context.WithInput("Description").Optional();
            // No Reboot defaults to false, which lets EC2 reboot the instance before imaging.
            // Choosing true skips that reboot.
            context.WithInput("No Reboot").Optional().WithBooleanBrowser().WithDefault(false);

            context.WithOutput("AMI ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // Each request field is read from the input of the same meaning declared in DoDesign.
            var request = new CreateImageRequest
            {
                InstanceId = context["Instance ID"].AsString(),
                Name = context["AMI Name"].AsString(),
                Description = context["Description"].AsString(),
                NoReboot = context["No Reboot"].AsBoolean()
            };

            var response = context.CreateImage(request);
            // Publishes the image ID returned by CreateImage under the AMI ID output declared in
            // DoDesign.
            context.Publish("AMI ID", response.ImageId);

            return response.ResponseMetadata;
        }
    }
}
