/*
 * Deletes a VPN gateway given its ID and returns the response metadata of the call.
 */
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeleteVpnGatewayCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("VPN Gateway ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteVpnGatewayRequest
            {
                // The gateway ID is the request's only field and is taken unchanged from the
                // single declared input.
                VpnGatewayId = context["VPN Gateway ID"].AsString()
            };

            var response = context.DeleteVpnGateway(request);
            return response.ResponseMetadata;
        }
    }
}
