/*
 * Creates a VPN gateway of type "ipsec.1" with no inputs and publishes its ID, type, zone, tags
 * and any attached VPC IDs.
 */
using System.Linq;
using Amazon.EC2.Model;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateVpnGatewayCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithOutput("VPN Gateway ID");
            context.WithOutput("Type");
            context.WithOutput("Zone");
            context.WithOutput("VPC ID");
            context.WithOutput("Tags");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new CreateVpnGatewayRequest
                              {
                                  Type = "ipsec.1"
                              };

            CreateVpnGatewayResponse response = context.CreateVpnGateway(request);
            var gateway = response.VpnGateway;

            context.Publish("VPN Gateway ID", gateway.VpnGatewayId);
            context.Publish("Type", gateway.Type);
            context.Publish("Zone", gateway.AvailabilityZone);
            // GetDisplayValue turns the tags into a single display value before they are
            // published.
            context.Publish("Tags", gateway.Tags.GetDisplayValue());

            // Unlike the internet gateway command, this command checks the attachments list for
            // null; when it is null, the "VPC ID" output is not published at all.
            if (gateway.VpcAttachments != null)
            {
                // With two attachments, both VPC IDs are joined by ToCsv into the one output
                // value.
                context.Publish("VPC ID", gateway.VpcAttachments
                                                 .Select(x => x.VpcId)
                                                 .ToCsv());
            }

            return response.ResponseMetadata;
        }
    }
}
