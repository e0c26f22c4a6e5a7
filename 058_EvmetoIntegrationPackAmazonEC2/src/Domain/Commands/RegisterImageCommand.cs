/*
 * Registers an AMI from the given name and optional settings through one RegisterImage call, then
 * publishes the new image ID as AMI ID.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class RegisterImageCommand : CommandBase
    {
        private const string InstanceStoreVolume = "Instance Store Volume";
        private const string AmazonEbsVolume = "Amazon EBS Volume";

        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Name");
            context.WithInput("Description").Optional();
            context.WithInput("AMI Manifest Path").Optional();
            // Architecture defaults to i386.
            context.WithInput("Architecture").Optional().WithArchitectureBrowser().WithDefault("i386");
            context.WithInput("Kernel ID").Optional();
            context.WithInput("RAM Disk ID").Optional();

            context.WithOutput("AMI ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // The AMI Manifest Path input becomes ImageLocation. Optional inputs are copied as
            // they are read, with no presence checks.
            var request = new RegisterImageRequest
            {
                Name = context["Name"].AsString(),
                Description = context["Description"].AsString(),
                ImageLocation = context["AMI Manifest Path"].AsString(),
                Architecture = context["Architecture"].AsString(),
                KernelId = context["Kernel ID"].AsString(),
                RamdiskId = context["RAM Disk ID"].AsString(),
            };
            var response = context.RegisterImage(request);

            // The image ID is taken from the response; it is the only value published.
            context.Publish("AMI ID", response.ImageId);

            return response.ResponseMetadata;
        }
    }
}
