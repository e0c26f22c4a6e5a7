/*
 * Re-enables I/O on a volume, given its ID, by sending one EnableVolumeIO request. No outputs are
 * declared, so only the response metadata comes back.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class EnableVolumeIoCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Volume ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new EnableVolumeIORequest
            {
                VolumeId = context["Volume ID"].AsString()
            };
            var response = context.EnableVolumeIO(request);

            return response.ResponseMetadata;
        }
    }
}
