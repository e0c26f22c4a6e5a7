/*
 * Grants inbound traffic on a security group. DoDesign declares the group, protocol, source and
 * optional port range inputs. DoExecute builds one IpPermission from those inputs, sends a single
 * AuthorizeSecurityGroupIngress request and returns its response metadata.
 */
using System;
using System.Linq;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.Common;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AuthorizeSecurityGroupIngressCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Group ID");

            context.WithInput("IP Protocol")
                .WithDefault("tcp")
                .WithListBrowser("tcp", "udp", "icmp");

            context.WithInput("Source")
                .WithDefault("0.0.0.0/0");

            context.WithInput("Port Range")
                .Optional();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new AuthorizeSecurityGroupIngressRequest
            {
                GroupId = context["Group ID"].AsString()
            };

            request.IpPermissions.Add(GetIpPermissions(context));

            var response = context.AuthorizeSecurityGroupIngress(request);
            return response.ResponseMetadata;
        }

        private IpPermission GetIpPermissions(IExecuteContext context)
        {
            // The port range is read before the protocol is checked; its From and To become the
            // permission's FromPort and ToPort at the end.
            var portRange = context["Port Range"].AsPortRange();

            var ipProtocol = context["IP Protocol"].AsString();
            // An empty protocol stops the command with the factory's exception, so no request
            // reaches EC2.
            if (ipProtocol.IsNullOrEmpty())
            {
                throw ExceptionFactory.InvalidIpProtocolException();
            }

            // Lowercasing lets an input such as "TCP" match the lowercase names offered by the
            // list browser.
            IpPermission ipPermission = new IpPermission {IpProtocol = ipProtocol.ToLowerInvariant()};

            ipPermission.Ipv4Ranges = context["Source"]
                .AsStringList()
                ?.Select(ipRange => new IpRange {CidrIp = ipRange})
                .ToList();

            ipPermission.ToPort = portRange.To;
            ipPermission.FromPort = portRange.From;
            return ipPermission;
        }
    }
}
