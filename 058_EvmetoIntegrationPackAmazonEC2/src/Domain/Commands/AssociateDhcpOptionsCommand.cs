/*
 * Associates a DHCP options set with a VPC by sending an AssociateDhcpOptionsRequest and returning
 * its response metadata.
 */
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AssociateDhcpOptionsCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("DHCP Options ID");
            context.WithInput("VPC ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new AssociateDhcpOptionsRequest
            {
                DhcpOptionsId = context["DHCP Options ID"].AsString() ?? "default",
                VpcId = context["VPC ID"].AsString()
            };

            return context.AssociateDhcpOptions(request).ResponseMetadata;
        }
    }
}
