/*
 * Turns source/destination checking on or off for a network interface by sending the boolean input
 * through ModifyNetworkInterfaceAttribute.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class ChangeNetworkInterfaceSourceDestCheckCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Network Interface ID");
            // The default is true, so leaving the input untouched enables checking.
            context.WithInput("Source/Dest. Check")
                .WithBooleanBrowser()
                .WithDefault(true);
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // The flag is read with AsBoolean into SourceDestCheck. The instance-level command
            // passes its matching input as a string Value instead.
            var request = new ModifyNetworkInterfaceAttributeRequest
            {
                SourceDestCheck = context["Source/Dest. Check"].AsBoolean(),
                NetworkInterfaceId = context["Network Interface ID"].AsString()
            };

            var response = context.ModifyNetworkInterfaceAttribute(request);
            return response.ResponseMetadata;
        }
    }
}
