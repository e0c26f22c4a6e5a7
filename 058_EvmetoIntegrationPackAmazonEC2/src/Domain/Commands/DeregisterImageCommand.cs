/*
 * Deregisters an AMI whose ID is taken from the single input declared in DoDesign, and returns the
 * response metadata.
 */
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeregisterImageCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("AMI ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeregisterImageRequest
                {
                    // The input is labelled AMI ID while the request field is ImageId; both hold
                    // the same image identifier.
                    ImageId = context["AMI ID"].AsString()
                };

            var response = context.DeregisterImage(request);
            return response.ResponseMetadata;
        }
    }
}
