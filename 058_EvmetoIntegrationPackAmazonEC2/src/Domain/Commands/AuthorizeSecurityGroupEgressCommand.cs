/*
 * Adds an outbound rule to a security group. DoExecute creates the request for the group and adds
 * the single IpPermission that GetIpPermissions builds from the protocol, destination CIDR list
 * and port range inputs.
 */
using System.Linq;
using Amazon.EC2.Model;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AuthorizeSecurityGroupEgressCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Group ID");

            context.WithInput("IP Protocol")
                .WithDefault("tcp")
                .WithListBrowser("tcp", "udp", "icmp");
            
            context.WithInput("Destination").WithDefault("0.0.0.0/0");
            context.WithInput("Port Range").Optional();
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new AuthorizeSecurityGroupEgressRequest
            {
                GroupId = context["Group ID"].AsString()
            };

            request.IpPermissions.Add(GetIpPermissions(context));
            return context.AuthorizeSecurityGroupEgress(request).ResponseMetadata;
        }


        private static IpPermission GetIpPermissions(IExecuteContext context)
        {
            var range = context["Port Range"].AsPortRange();
            var ip = context["IP Protocol"].AsString();

            // A null or empty protocol is rejected before any rule is built. Other text is
            // lowercased, so "TCP" is sent as "tcp".
            if (ip.IsNullOrEmpty())
            {
                throw ExceptionFactory.InvalidIpProtocolException();
            }


            var ipPermission = new IpPermission
            {
                IpProtocol = ip.ToLowerInvariant()
            };

            // Each destination CIDR becomes one IpRange. If the list is null, the null-conditional
            // operator skips the whole chain and Ipv4Ranges stays null.
            ipPermission.Ipv4Ranges = context["Destination"].AsStringList()?.Select(ipRange => new IpRange
            {
                CidrIp = ipRange
            }).ToList();

            ipPermission.ToPort = range.To;
            ipPermission.FromPort = range.From;

            return ipPermission;
        }
    }
}
