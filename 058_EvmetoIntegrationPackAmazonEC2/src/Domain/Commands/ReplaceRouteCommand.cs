/*
 * Replaces an existing route in a route table so that the given destination points at a new
 * target. All five inputs are read and copied into one ReplaceRouteRequest; the gateway, instance
 * and network interface inputs are optional, so the caller supplies whichever target the route
 * should use.
 */
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
	public class ReplaceRouteCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Route Table ID");
            context.WithInput("Destination");
            context.WithInput("Gateway ID").Optional();
            context.WithInput("Instance ID").Optional();
            context.WithInput("Network Interface ID").Optional();
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var routeTableId = context["Route Table ID"].AsString();
            var destination = context["Destination"].AsString();
            var gatewayId = context["Gateway ID"].AsString();
            var instanceId = context["Instance ID"].AsString();
            var networkInterfaceId = context["Network Interface ID"].AsString();

            var request = new ReplaceRouteRequest
            {
                RouteTableId = routeTableId,
                DestinationCidrBlock = destination,
                GatewayId = gatewayId,
                InstanceId = instanceId,
                NetworkInterfaceId = networkInterfaceId
            };

            var response = context.ReplaceRoute(request);
            return response.ResponseMetadata;
        }
    }
}
