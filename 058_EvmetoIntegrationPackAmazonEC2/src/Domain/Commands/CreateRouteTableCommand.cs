/*
 * Creates a route table for the given VPC and publishes the VPC ID and the new table's ID.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateRouteTableCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("VPC ID");

            context.WithOutput("VPC ID");
            context.WithOutput("Route Table ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new CreateRouteTableRequest
                {
                    VpcId = context["VPC ID"].AsString()
                };

            var response = context.CreateRouteTable(request);
            var table = response.RouteTable;

            // The VPC ID is read from the returned table rather than from the request, unlike the
            // network ACL command, which echoes its request value.
            context.Publish("VPC ID", table.VpcId);
            context.Publish("Route Table ID", table.RouteTableId);

            return response.ResponseMetadata;
        }
    }
}
