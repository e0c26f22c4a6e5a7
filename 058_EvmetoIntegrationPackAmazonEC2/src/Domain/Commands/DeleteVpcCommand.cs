/*
 * Deletes a VPC identified by the VPC ID input and returns the response metadata of the delete
 * call.
 */
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeleteVpcCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("VPC ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteVpcRequest
            {
                // Only VpcId is set on the request, so the VPC is addressed by its ID alone.
                VpcId = context["VPC ID"].AsString()
            };

            var response = context.DeleteVpc(request);
            return response.ResponseMetadata;
        }
    }
}
