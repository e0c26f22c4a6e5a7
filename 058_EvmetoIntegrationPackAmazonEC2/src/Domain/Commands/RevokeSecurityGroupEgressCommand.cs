/*
 * Revokes one outbound rule from a security group. DoDesign declares the group, protocol,
 * destination and port range inputs; DoExecute builds a single IpPermission from them through
 * GetIpPermissions and sends it in one RevokeSecurityGroupEgress call, which removes the egress
 * rule matching those values.
 */
using System.Linq;
using Amazon.EC2;
using Amazon.EC2.Model;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
	public class RevokeSecurityGroupEgressCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Group ID");
            context.WithInput("IP Protocol").WithDefault("tcp").WithListBrowser("tcp", "udp", "icmp");
            context.WithInput("Destination").WithDefault("0.0.0.0/0");
            context.WithInput("Port Range").Optional();
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new RevokeSecurityGroupEgressRequest
            {
                GroupId = context["Group ID"].AsString()
            };

            request.IpPermissions.Add(GetIpPermissions(context));
            
            var response = context.RevokeSecurityGroupEgress(request);

            return response.ResponseMetadata;
        }

        /// <summary>
        /// Builds the rule to revoke. An empty protocol throws before any request is made, and the
        /// protocol is lowercased, so "TCP" becomes "tcp". Destination is read as a list of CIDR
        /// strings, each becoming one IpRange, and a null list leaves Ipv4Ranges null through the
        /// null-conditional operator.
        /// </summary>
        private static IpPermission GetIpPermissions(IExecuteContext context)
        {
            var portRange = context["Port Range"].AsPortRange();
            var ipProtocol = context["IP Protocol"].AsString();

            if (ipProtocol.IsNullOrEmpty())
            {
                throw ExceptionFactory.InvalidIpProtocolException();
            }

            var ipPermission = new IpPermission
            {
                IpProtocol = ipProtocol.ToLowerInvariant(),
                Ipv4Ranges = context["Destination"].AsStringList()?.Select(ipRange => new IpRange { CidrIp = ipRange }).ToList(),
                ToPort = portRange.To,
                FromPort = portRange.From
            };

            return ipPermission;
        }
    }
}
