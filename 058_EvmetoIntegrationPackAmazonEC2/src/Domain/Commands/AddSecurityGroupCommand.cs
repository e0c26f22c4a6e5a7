/*
 * Adds a security group to an EC2 instance while keeping its existing groups. DoExecute gets the
 * current group IDs from GetSecurityGroups and appends the new ID. It sends the combined list in a
 * ModifyInstanceAttributeRequest, since that request sets the instance's full group list.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AddSecurityGroupCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");
            context.WithInput("Security Group ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var securityGroups = GetSecurityGroups(context);
            securityGroups.Add(context["Security Group ID"].AsString());

            var request = new ModifyInstanceAttributeRequest
            {
                InstanceId = context["Instance ID"].AsString(),
                Groups = securityGroups
            };

            return context.ModifyInstanceAttribute(request).ResponseMetadata;
        }

        private static List<string> GetSecurityGroups(IExecuteContext context)
        {
            var request = new DescribeInstancesRequest();
            request.InstanceIds.Add(context["Instance ID"].AsString());

            var response = context.DescribeInstances(request);
            // IDs are flattened across every reservation in the response. If there are no
            // reservations, the list is empty and the instance is left with only the new group.
            return
                response.Reservations.SelectMany(
                    x => x.Groups.Select(group => group.GroupId)).ToList();
        }
    }
}
