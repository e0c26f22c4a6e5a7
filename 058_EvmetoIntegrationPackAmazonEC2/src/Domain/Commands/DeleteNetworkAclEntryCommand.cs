/*
 * Deletes one numbered rule from an EC2 network ACL by reading the three inputs declared in
 * DoDesign under the same names, building the SDK request and returning the service's response
 * metadata.
 */
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeleteNetworkAclEntryCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Network ACL ID");
            context.WithInput("Rule Number");
            // Egress is optional and defaults to false, so unless the flag is set the rule number
            // is taken as an inbound entry.
            context.WithInput("Egress").Optional().WithBooleanBrowser().WithDefault(false);
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteNetworkAclEntryRequest
            {
                NetworkAclId = context["Network ACL ID"].AsString(),
                RuleNumber = context["Rule Number"].AsInt32(),
                Egress = context["Egress"].AsBoolean()
            };

            var response = context.DeleteNetworkAclEntry(request);
            return response.ResponseMetadata;
        }
    }
}
