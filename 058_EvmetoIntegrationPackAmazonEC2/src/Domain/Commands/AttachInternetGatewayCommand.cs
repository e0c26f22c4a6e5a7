/*
 * Attaches an internet gateway to a VPC by sending both IDs in an AttachInternetGatewayRequest.
 * Nothing is published, and the response metadata is the only result returned to the caller.
 */
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AttachInternetGatewayCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Internet Gateway ID");
            context.WithInput("VPC ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new AttachInternetGatewayRequest
            {
                InternetGatewayId = context["Internet Gateway ID"].AsString(),
                VpcId = context["VPC ID"].AsString()
            };
            return context.AttachInternetGateway(request).ResponseMetadata;
        }
    }
}
