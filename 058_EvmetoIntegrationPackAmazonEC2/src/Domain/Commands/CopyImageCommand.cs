/*
 * Copies an AMI from a source region, taking the source image ID and region plus an optional name,
 * description and client token. It publishes the new image's ID as AMI ID.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CopyImageCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Source Image ID");
            // The source region is picked from the region browser and passed as text in
            // SourceRegion.
            context.WithInput("Source Region").WithRegionBrowser();
            context.WithInput("Name").Optional();
            context.WithInput("Description").Optional();
            // Client Token is optional. EC2 uses it to make repeated copy requests idempotent.
            context.WithInput("Client Token").Optional();

            context.WithOutput("AMI ID").AsString();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new CopyImageRequest
            {
                ClientToken = context["Client Token"].AsString(),
                Description = context["Description"].AsString(),
                Name = context["Name"].AsString(),
                SourceImageId = context["Source Image ID"].AsString(),
                SourceRegion = context["Source Region"].AsString()
            };

            var response = context.CopyImage(request);
            // The published ID belongs to the new copy, not the source image, and goes under the
            // output declared in DoDesign.
            context.Publish("AMI ID", response.ImageId);

            return response.ResponseMetadata;
        }
    }
}
