/*
 * Turns off route propagation for the given gateway on the given route table by copying both IDs
 * into one DisableVgwRoutePropagation request. EnableVgwRoutePropagationCommand is its
 * counterpart.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DisableVgwRoutePropagationCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Route Table ID");
            context.WithInput("Gateway ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DisableVgwRoutePropagationRequest
            {
                RouteTableId = context["Route Table ID"].AsString(),
                GatewayId = context["Gateway ID"].AsString()
            };
            // No outputs are published; the caller gets only the response metadata.
            var response = context.DisableVgwRoutePropagation(request);

            return response.ResponseMetadata;
        }
    }
}
