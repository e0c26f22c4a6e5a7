/*
 * Releases an address by allocation ID through one ReleaseAddress call and returns only the
 * response metadata.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class ReleaseAddressCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Allocation ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new ReleaseAddressRequest
            {
                AllocationId = context["Allocation ID"].AsString(),
                PublicIp = context["Public IP"].AsString()
            };
            // Nothing from the response body is published.
            var response = context.ReleaseAddress(request);

            return response.ResponseMetadata;
        }
    }
}
