/*
 * Deletes an EC2 volume given its ID, passing the single input into the SDK request and returning
 * the call's response metadata.
 */
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeleteVolumeCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Volume ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteVolumeRequest
            {
                // The key "Volume ID" is the same string declared in DoDesign, so both must change
                // together.
                VolumeId = context["Volume ID"].AsString()
            };

            var response = context.DeleteVolume(request);
            return response.ResponseMetadata;
        }
    }
}
