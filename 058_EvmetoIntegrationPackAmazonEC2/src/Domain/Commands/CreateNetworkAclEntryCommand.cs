/*
 * Adds one numbered rule to an existing network ACL. DoDesign declares the required CIDR block,
 * ACL ID, rule number, protocol and action, plus optional egress, ICMP and port-range inputs.
 * DoExecute builds the request, attaches the ICMP and port-range blocks only when their inputs are
 * present, and publishes the ACL ID and rule number.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateNetworkAclEntryCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("CIDR Block");
            context.WithInput("Network ACL ID");
            context.WithInput("Rule Number");
            // Protocol defaults to -1, the EC2 value for all protocols, and is sent as a string.
            context.WithInput("Protocol").WithDefault(-1);
            context.WithInput("Rule Action").WithListBrowser("allow", "deny");
            // Egress defaults to the string "false" and is read with AsBoolean, so at its default
            // the rule is an ingress rule.
            context.WithInput("Egress").Optional().WithDefault("false").WithBooleanBrowser();
            
            context.WithInput("ICMP Code").Optional();
            context.WithInput("ICMP Type").Optional();
            context.WithInput("First Port in Range").Optional();
            context.WithInput("Last Port in Range").Optional();

            context.WithOutput("Network ACL ID");
            context.WithOutput("Rule Number");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new CreateNetworkAclEntryRequest
            {
                CidrBlock = context["CIDR Block"].AsString(),
                Egress = context["Egress"].AsBoolean(),
                NetworkAclId = context["Network ACL ID"].AsString(),
                Protocol = context["Protocol"].AsString(),
                RuleAction = (RuleAction)context["Rule Action"].AsString(),
                RuleNumber = context["Rule Number"].AsInt32()
            };

            // The ICMP type and code are set together, and only when HasInput returns true for the
            // two ICMP names; otherwise the request has no IcmpTypeCode.
            if (context.HasInput("ICMP Code", "ICMP Type"))
            {
                request.IcmpTypeCode = new IcmpTypeCode
                    {
                        Code = context["ICMP Code"].AsInt32(),
                        Type = context["ICMP Type"].AsInt32()
                    };
            }

            if (context.HasInput("First Port in Range", "Last Port in Range"))
            {
                request.PortRange = new PortRange
                {
                    From = context["First Port in Range"].AsInt32(), 
                    To = context["Last Port in Range"].AsInt32()
                };
            }

            var response = context.CreateNetworkAclEntry(request);

            // Both outputs echo values from the request, because the response is not read here.
            context.Publish("Network ACL ID", request.NetworkAclId);
            context.Publish("Rule Number", request.RuleNumber);

            return response.ResponseMetadata;
        }
    }
}
