/*
 * Detaches a VPN gateway from a VPC. DoDesign declares the two ID inputs, and DoExecute copies
 * them into one DetachVpnGateway request. No outputs are published; only the response metadata is
 * returned.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DetachVpnGatewayCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("VPN Gateway ID");
            context.WithInput("VPC ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DetachVpnGatewayRequest
            {
                VpnGatewayId = context["VPN Gateway ID"].AsString(),
                VpcId = context["VPC ID"].AsString()
            };
            // Nothing from the response body is used; only its metadata is passed back.
            var response = context.DetachVpnGateway(request);

            return response.ResponseMetadata;
        }
    }
}
