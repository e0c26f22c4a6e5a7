/*
 * Associates a route table with a subnet and publishes the association ID that EC2 returns, which
 * EC2 uses to identify this association later.
 */
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AssociateRouteTableCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Route Table ID");
            context.WithInput("Subnet ID");
            context.WithOutput("Association ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new AssociateRouteTableRequest
            {
                RouteTableId = context["Route Table ID"].AsString(),
                SubnetId = context["Subnet ID"].AsString()
            };

            var response = context.AssociateRouteTable(request);
            // This value fills the one output declared in DoDesign.
            context.Publish("Association ID", response.AssociationId);

            return response.ResponseMetadata;
        }
    }
}
