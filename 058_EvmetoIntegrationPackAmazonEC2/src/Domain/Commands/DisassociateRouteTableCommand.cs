/*
 * Removes a route table association, named by its association ID, through one
 * DisassociateRouteTable call and returns only the response metadata.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DisassociateRouteTableCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Association ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DisassociateRouteTableRequest
            {
                AssociationId = context["Association ID"].AsString()
            };
            // No outputs are declared, so nothing from the response body is published.
            var response = context.DisassociateRouteTable(request);

            return response.ResponseMetadata;
        }
    }
}
