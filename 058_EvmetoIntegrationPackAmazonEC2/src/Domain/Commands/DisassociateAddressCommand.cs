/*
 * Removes an address association, identified by the Association ID input, through one
 * DisassociateAddress call and returns only the response metadata.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DisassociateAddressCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Association ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DisassociateAddressRequest
            {
                AssociationId = context["Association ID"].AsString(),
                PublicIp = context["Public IP"].AsString()
            };
            // Nothing in the response body is published; only its metadata is returned.
            var response = context.DisassociateAddress(request);

            return response.ResponseMetadata;
        }
    }
}
