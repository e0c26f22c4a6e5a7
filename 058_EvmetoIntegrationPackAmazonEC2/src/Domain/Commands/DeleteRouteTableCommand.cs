/*
 * Deletes an EC2 route table given its ID and returns the metadata of the delete call.
 */
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeleteRouteTableCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Route Table ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteRouteTableRequest
            {
                // The value is read under the same "Route Table ID" name declared in DoDesign, so
                // the two strings have to stay identical.
                RouteTableId = context["Route Table ID"].AsString()
            };

            var response = context.DeleteRouteTable(request);
            return response.ResponseMetadata;
        }
    }
}
