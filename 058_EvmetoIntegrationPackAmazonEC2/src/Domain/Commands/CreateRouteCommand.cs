/*
 * Adds a route to a route table, sending the destination CIDR block and whichever of the instance,
 * gateway or network interface targets were supplied. No outputs are declared or published.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateRouteCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Route Table ID");
            context.WithInput("Destination");
            context.WithInput("Instance ID").Optional();
            context.WithInput("Gateway ID").Optional();
            context.WithInput("Network Interface ID").Optional();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new CreateRouteRequest
                              {
                                  RouteTableId = context["Route Table ID"].AsString(),
                                  DestinationCidrBlock = context["Destination"].AsString(),
                                  InstanceId = context["Instance ID"].AsString(),
                                  GatewayId = context["Gateway ID"].AsString(),
                                  NetworkInterfaceId = context["Network Interface ID"].AsString()
                              };


            return context.CreateRoute(request).ResponseMetadata;
        }
    }
}
