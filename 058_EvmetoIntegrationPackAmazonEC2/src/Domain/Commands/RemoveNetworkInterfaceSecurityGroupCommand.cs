/*
 * Removes one security group from an EC2 network interface by reading the interface's current
 * group IDs, dropping the given ID and writing the remaining list back. GetNetworkInterface
 * describes the interface, GetSecurityGroups reduces it to its group IDs, and DoExecute sends the
 * trimmed list in a ModifyNetworkInterfaceAttribute request, which sets the interface's groups to
 * exactly that list.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2;
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
	public class RemoveNetworkInterfaceSecurityGroupCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Network Interface ID");
            context.WithInput("Security Group ID");
        }
		
        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var networkInterfaceId = context["Network Interface ID"].AsString();
            var securityGroups = GetSecurityGroups(context, networkInterfaceId);

            // List.Remove drops only the first matching ID and returns false when the ID is not
            // attached, in which case the unchanged list is written back.
            securityGroups.Remove(context["Security Group ID"].AsString());

            var request = new ModifyNetworkInterfaceAttributeRequest
            {
                Groups = securityGroups,
                NetworkInterfaceId = networkInterfaceId
            };

            return context.ModifyNetworkInterfaceAttribute(request).ResponseMetadata;
        }

        private List<string> GetSecurityGroups(IExecuteContext context, string networkInterfaceId)
        {
            return GetNetworkInterface(context, networkInterfaceId).Groups.Select(x => x.GroupId).ToList();
        }

        private NetworkInterface GetNetworkInterface(IExecuteContext context, string networkInterfaceId)
        {
            var request = new DescribeNetworkInterfacesRequest();
            request.NetworkInterfaceIds.Add(networkInterfaceId);

            var response = context.DescribeNetworkInterfaces(request);

            // A filter on one ID should yield exactly one interface; zero results or several
            // results both end in the not-found exception.
            if (response.NetworkInterfaces.Count != 1)
            {
                throw ExceptionFactory.NetworkInterfaceNotFoundException(networkInterfaceId);
            }

            return response.NetworkInterfaces[0];
        }
    }
}
