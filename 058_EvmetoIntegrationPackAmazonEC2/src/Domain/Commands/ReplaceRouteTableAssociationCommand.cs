/*
 * Points an existing route table association at a different route table and publishes the new
 * association ID that EC2 returns, which is the command's only declared output.
 */
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
	public class ReplaceRouteTableAssociationCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Association ID");
            context.WithInput("Route Table ID");

            context.WithOutput("New Association ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var associationId = context["Association ID"].AsString();
            var routeTableId = context["Route Table ID"].AsString();

            var request = new ReplaceRouteTableAssociationRequest
            {
                AssociationId = associationId,
                RouteTableId = routeTableId
            };

            var response = context.ReplaceRouteTableAssociation(request);
            // EC2 issues a fresh association ID when it replaces an association; publishing it
            // lets later steps refer to the association as it now stands.
            context.Publish("New Association ID", response.NewAssociationId);
           
            return response.ResponseMetadata;
        }
    }
}
