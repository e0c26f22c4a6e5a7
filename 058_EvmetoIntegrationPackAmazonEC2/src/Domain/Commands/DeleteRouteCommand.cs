/*
 * Removes one route from an EC2 route table, using the route table ID and destination inputs
 * declared in DoDesign, and returns the response metadata.
 */
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeleteRouteCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Route Table ID");
            context.WithInput("Destination");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteRouteRequest
            {
                DestinationCidrBlock = context["Destination"].AsString(),
                RouteTableId = context["Route Table ID"].AsString()
            };

            var response = context.DeleteRoute(request);
            return response.ResponseMetadata;
        }
    }
}
