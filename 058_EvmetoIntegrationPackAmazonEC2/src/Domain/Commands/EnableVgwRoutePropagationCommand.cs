/*
 * Turns on route propagation for the given gateway on the given route table by copying both IDs
 * into one EnableVgwRoutePropagation request. It is the counterpart of
 * DisableVgwRoutePropagationCommand.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class EnableVgwRoutePropagationCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Route Table ID");
            context.WithInput("Gateway ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new EnableVgwRoutePropagationRequest
            {
                    RouteTableId = context["Route Table ID"].AsString(),
                GatewayId = context["Gateway ID"].AsString()
            };
            // Only the response metadata is returned; no outputs are published.
            var response = context.EnableVgwRoutePropagation(request);

            return response.ResponseMetadata;
        }
    }
}
