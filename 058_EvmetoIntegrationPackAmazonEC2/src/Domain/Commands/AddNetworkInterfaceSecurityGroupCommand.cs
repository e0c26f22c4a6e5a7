/*
 * Adds one security group to a network interface while keeping the groups it already has.
 * DoExecute calls GetSecurityGroups, which describes the interface through GetNetworkInterface and
 * collects its current group IDs. It then appends the new ID and sends the whole list in a
 * ModifyNetworkInterfaceAttributeRequest, because EC2 replaces the interface's group set with the
 * list it is given.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AddNetworkInterfaceSecurityGroupCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Network Interface ID");
            context.WithInput("Security Group ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var networkInterfaceId = context["Network Interface ID"].AsString();
            // The current groups must be read before the modify call, because a list holding only
            // the new ID would drop every existing group.
            var securityGroups = GetSecurityGroups(context, networkInterfaceId);
            securityGroups.Add(context["Security Group ID"].AsString());

            var request = new ModifyNetworkInterfaceAttributeRequest
            {
                Groups = securityGroups,
                NetworkInterfaceId = networkInterfaceId
            };

            return context.ModifyNetworkInterfaceAttribute(request).ResponseMetadata;
        }


        private static List<string> GetSecurityGroups(IExecuteContext context, string networkInterfaceId)
        {
            var networkInterface = GetNetworkInterface(context, networkInterfaceId);
            // A null Groups collection counts as no groups, so the request then carries only the
            // new ID.
            if (networkInterface.Groups == null)
            {
                return new List<string>();
            }

            return networkInterface.Groups.Select(x => x.GroupId).ToList();
        }

        private static NetworkInterface GetNetworkInterface(IExecuteContext context, string networkInterfaceId)
        {
            var networkInterfaceRequest = new DescribeNetworkInterfacesRequest
            {
                NetworkInterfaceIds =
                    new List<string>
                    {
                        networkInterfaceId
                    }
            };

            var networkInterfaceResponse =
                context.DescribeNetworkInterfaces(networkInterfaceRequest);

            // Any result other than exactly one interface, including none, becomes a
            // RunbookException naming the requested ID instead of an index error on an empty list.
            if (networkInterfaceResponse.NetworkInterfaces.Count != 1)
            {
                throw ExceptionFactory.NetworkInterfaceNotFoundException(networkInterfaceId);
            }

            return networkInterfaceResponse.NetworkInterfaces[0];
        }
    }
}
