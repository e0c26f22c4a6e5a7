/*
 * Updates a VPC's DNS support and DNS hostname settings in one ModifyVpcAttribute request and
 * returns only the response metadata.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class ModifyVpcAttributeCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("VPC ID");
            // Both flags default to false, and both are set on the request on every run, whether
            // or not the user changed them.
            context.WithInput("Enable DNS Support").WithBooleanBrowser().WithDefault(false);
            context.WithInput("Enable DNS Hostnames").WithBooleanBrowser().WithDefault(false);
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new ModifyVpcAttributeRequest
            {
                VpcId = context["VPC ID"].AsString(),
                EnableDnsSupport = context["Enable DNS Support"].AsBoolean(),
                EnableDnsHostnames = context["Enable DNS Hostnames"].AsBoolean()
            };

            var response = context.ModifyVpcAttribute(request);

            return response.ResponseMetadata;
        }
    }
}
