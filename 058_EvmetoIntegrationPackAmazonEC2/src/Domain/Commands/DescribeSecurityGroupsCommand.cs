/*
 * Lists EC2 security groups that match the chosen filters and publishes each group's owner, ID,
 * name, description, VPC and tags, plus a count. The static filter map drives both the filter list
 * offered in DoDesign and the request filters built in DoExecute. ToDictionary converts each
 * returned group into a row whose keys match the declared outputs. The groups' permission rules
 * can be used as filters but are not published as outputs.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribeSecurityGroupsCommand : CommandBase
    {
        /// <summary>
        /// The ip-permission entries filter on the groups' rules (CIDR block, the two ends of the
        /// port range, protocol and account number); Protocol offers only tcp, udp and icmp as
        /// values.
        /// </summary>
        private static List<FilterMap> _filterMap = new List<FilterMap>()
        {
            new FilterMap("Description", "description"),
            new FilterMap("Name", "group-name"),
            new FilterMap("Group ID", "group-id"),
            new FilterMap("CIDR Block", "ip-permission.cidr"),
            new FilterMap("First Port in Range", "ip-permission.from-port"),
            new FilterMap("Last Port in Range", "ip-permission.to-port"),
            new FilterMap("Protocol", "ip-permission.protocol").WithValues(new[] { "tcp", "udp", "icmp" }),
            new FilterMap("AWS Account Number", "ip-permission.user-id"),
            new FilterMap("Owner", "owner-id"),
            new FilterMap("Tag Key", "tag-key"),
            new FilterMap("Tag Value", "tag-value"),
            new FilterMap("VPC ID", "vpc-id"),
        };

        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);

            context.WithOutput("Security Group Count").AsNumber();
            context.WithOutput("Owner");
            context.WithOutput("Group ID");
            context.WithOutput("Name");
            context.WithOutput("Description");
            context.WithOutput("VPC ID");
            context.WithOutput("Tags");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribeSecurityGroupsRequest
            {
                Filters = context.GetFilters(_filterMap)
            };

            var response = context.DescribeSecurityGroups(request);

            // Deferred: PublishRange's enumeration drives the conversion of each group.
            var securityGroups = response.SecurityGroups.Select(ToDictionary);

            // The count output receives whatever PublishRange returns for the published rows.
            context.Publish("Security Group Count", context.PublishRange(securityGroups));

            return response.ResponseMetadata;
        }

        private static Dictionary<string, object> ToDictionary(SecurityGroup source)
        {
            // GroupName is published under "Name", and the tag collection is rendered into a
            // single display string by GetDisplayValue.
            return new Dictionary<string, object>
            {
                { "Owner", source.OwnerId },
                { "Group ID", source.GroupId },
                { "Name", source.GroupName },
                { "Description", source.Description },
                { "VPC ID", source.VpcId },
                { "Tags", source.Tags.GetDisplayValue() },
            };
        }
        }
}
