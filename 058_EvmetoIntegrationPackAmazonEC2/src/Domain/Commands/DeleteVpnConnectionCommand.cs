/*
 * Deletes a VPN connection by ID through the context and returns the response metadata.
 */
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeleteVpnConnectionCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("VPN Connection ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteVpnConnectionRequest
            {
                // The value is read under the exact input name from DoDesign; renaming one without
                // the other breaks the link between the declared input and the request field.
                VpnConnectionId = context["VPN Connection ID"].AsString()
            };

            var response = context.DeleteVpnConnection(request);
            return response.ResponseMetadata;
        }
    }
}
