/*
 * Assigns one or more secondary private IP addresses to a network interface. It builds one
 * AssignPrivateIpAddressesRequest from three inputs and returns the response metadata.
 */
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AssignPrivateIpAddressCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Network Interface ID");
            context.WithInput("Private IP");
            // This input is optional, defaults to true and uses a boolean picker. When it is true,
            // EC2 may move an address that already belongs to another interface in the subnet onto
            // this one.
            context.WithInput("Allow Reassignment")
                .Optional()
                .WithDefault(true)
                .WithBooleanBrowser();
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new AssignPrivateIpAddressesRequest
            {
                NetworkInterfaceId = context["Network Interface ID"].AsString(),
                PrivateIpAddresses =  context["Private IP"].AsStringList(),
                AllowReassignment = context["Allow Reassignment"].AsBoolean()
            };

            return context.AssignPrivateIpAddresses(request).ResponseMetadata;
        }
    }
}
