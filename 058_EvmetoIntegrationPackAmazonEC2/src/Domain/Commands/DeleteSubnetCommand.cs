/*
 * Deletes an EC2 subnet named by its ID and hands back the response metadata of that call.
 */
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeleteSubnetCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Subnet ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteSubnetRequest
            {
                // "Subnet ID" here and in DoDesign must stay the same string, since that name is
                // the only link between the declared input and the value read.
                SubnetId = context["Subnet ID"].AsString()
            };

            var response = context.DeleteSubnet(request);
            return response.ResponseMetadata;
        }
    }
}
