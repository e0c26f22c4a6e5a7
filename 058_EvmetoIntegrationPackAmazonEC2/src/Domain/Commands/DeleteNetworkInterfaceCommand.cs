/*
 * Deletes one EC2 network interface named by the single input declared in DoDesign and returns the
 * call's response metadata.
 */
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeleteNetworkInterfaceCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Network Interface ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteNetworkInterfaceRequest
            {
                // The lookup key must match the input name in DoDesign character for character,
                // because the input is found by that string alone.
                NetworkInterfaceId = context["Network Interface ID"].AsString()
            };

            var response = context.DeleteNetworkInterface(request);
            return response.ResponseMetadata;
        }
    }
}
