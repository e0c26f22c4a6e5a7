/*
 * Attaches a virtual private gateway to a VPC by sending both IDs in an AttachVpnGatewayRequest
 * and returning its response metadata. No outputs are declared or published.
 */
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AttachVpnGatewayCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("VPN Gateway ID");
            context.WithInput("VPC ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new AttachVpnGatewayRequest
            {
                VpcId = context["VPC ID"].AsString(),
                VpnGatewayId = context["VPN Gateway ID"].AsString()
            };
            return context.AttachVpnGateway(request).ResponseMetadata;
        }
    }
}
