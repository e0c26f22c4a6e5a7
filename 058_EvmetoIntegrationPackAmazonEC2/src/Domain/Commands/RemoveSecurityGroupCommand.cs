/*
 * Takes one security group off an instance. It reads the instance's current groups with
 * DescribeInstances, drops the chosen group from that ID list, and writes the remaining list back
 * with ModifyInstanceAttribute. The Security Group Name input may hold either a group name or a
 * group ID.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class RemoveSecurityGroupCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");
            context.WithInput("Security Group Name");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var instanceGroups = GetSecurityGroups(context);
            var securityGroups = instanceGroups.Select(group => group.GroupId).ToList();

            // List.RemoveAll drops every match and silently does nothing when there is none.
            var groupName = context["Security Group Name"].AsString();
            // A name match is tried first, and the input itself is used as an ID when no name
            // matches. For example, with sg-1 named web and sg-2 named db, the input db resolves
            // to sg-2, leaving sg-1. The input sg-1 matches no name, so sg-1 itself is removed.
            var groupId = instanceGroups.Where(group => group.GroupName == groupName)
                .Select(group => group.GroupId).FirstOrDefault() ?? groupName;
            securityGroups.RemoveAll(id => id == groupId);

            // The remaining list replaces the instance's groups as a whole. If nothing matched,
            // the unchanged list is sent back.
            var request = new ModifyInstanceAttributeRequest()
            {
                InstanceId = context["Instance ID"].AsString(),
                Groups = securityGroups
            };
            var response = context.ModifyInstanceAttribute(request);

            return response.ResponseMetadata;
        }

        /// <summary>
        /// Returns the groups of the reservations that contain the instance, which may repeat
        /// across reservations.
        /// </summary>
        private List<GroupIdentifier> GetSecurityGroups(IExecuteContext context)
        {
            var request = new DescribeInstancesRequest();
            request.InstanceIds.Add(context["Instance ID"].AsString());

            var response = context.DescribeInstances(request);
            // Groups from every returned reservation are flattened into one sequence.
            var securityGroups = response.Reservations.SelectMany(reservation => reservation.Groups);

            return securityGroups.ToList();
        }
    }
}
