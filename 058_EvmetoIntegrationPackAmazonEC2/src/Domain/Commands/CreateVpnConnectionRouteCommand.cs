/*
 * Adds a static route for a destination CIDR block to an existing VPN connection, publishes no
 * outputs and returns only the response metadata.
 */
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateVpnConnectionRouteCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Destination");
            context.WithInput("VPN Connection ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new CreateVpnConnectionRouteRequest
                               {
                                   DestinationCidrBlock = context["Destination"].AsString(),
                                   VpnConnectionId = context["VPN Connection ID"].AsString()
                               };

            return context.CreateVpnConnectionRoute(request).ResponseMetadata;
        }
    }
}
