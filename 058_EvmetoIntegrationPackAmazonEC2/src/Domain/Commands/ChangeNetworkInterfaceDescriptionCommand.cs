/*
 * Replaces a network interface's description with the given text through
 * ModifyNetworkInterfaceAttribute and returns only the response metadata.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class ChangeNetworkInterfaceDescriptionCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Network Interface ID");
            context.WithInput("Description");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // Only Description is filled in, so other interface attributes are not part of this
            // request. The source/dest-check command uses the same request type for its flag.
            var request = new ModifyNetworkInterfaceAttributeRequest
            {
                Description = context["Description"].AsString(),
                NetworkInterfaceId = context["Network Interface ID"].AsString()
            };

            var response = context.ModifyNetworkInterfaceAttribute(request);
            return response.ResponseMetadata;
        }
    }
}
