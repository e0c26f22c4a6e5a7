/*
 * Detaches an internet gateway from a VPC, taking both IDs as required string inputs and returning
 * the response metadata of the EC2 call.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DetachInternetGatewayCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput(Parameters.InternetGatewayId);
            context.WithInput(Parameters.VpcId);
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DetachInternetGatewayRequest
            {
                InternetGatewayId = context[Parameters.InternetGatewayId].AsString(),
                VpcId = context[Parameters.VpcId].AsString()
            };

            // Both inputs are passed as strings with no local checks, so any rejection of the IDs
            // comes from the EC2 call on this line.
            return context.DetachInternetGateway(request).ResponseMetadata;
        }
    }
}
