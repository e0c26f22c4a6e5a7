/*
 * Lists VPCs. DoDesign declares filters and output columns. DoExecute builds a DescribeVpcsRequest
 * from the chosen filters, maps each returned Vpc through ToDictionary, and publishes the rows
 * with VpcCount. Both methods read the same static _filterMap.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribeVpcsCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);
            context.WithOutput(Parameters.VpcCount).AsNumber();
            context.WithOutput(Parameters.VpcId);
            context.WithOutput(Parameters.State);
            context.WithOutput(Parameters.CidrBlock);
            context.WithOutput(Parameters.DhcpOptionsId);
            context.WithOutput(Parameters.Tags);
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribeVpcsRequest
            {
                Filters = context.GetFilters(_filterMap)
            };

            DescribeVpcsResponse response = context.DescribeVpcs(request);
            // ToDictionary runs lazily as PublishRange enumerates. Each row holds the five columns
            // declared after VpcCount; VpcCount itself is published once, from PublishRange's
            // return value.
            IEnumerable<IDictionary<string, object>> result = response.Vpcs.Select(ToDictionary);
            context.Publish(Parameters.VpcCount, context.PublishRange(result));
            return response.ResponseMetadata;
        }

        /// <summary>
        /// Keys must match the output names declared in DoDesign; Tags is turned into a single
        /// display value by GetDisplayValue.
        /// </summary>
        private static IDictionary<string, object> ToDictionary(Vpc vpc)
        {
            return new Dictionary<string, object>
            {
                    {Parameters.VpcId, vpc.VpcId},
                    {Parameters.State, vpc.State},
                    {Parameters.CidrBlock, vpc.CidrBlock},
                    {Parameters.DhcpOptionsId, vpc.DhcpOptionsId},
                    {Parameters.Tags, vpc.Tags.GetDisplayValue()}
            };
        }

        /// <summary>
        /// The "Default" entry is a boolean filter on isDefault and has no matching output column.
        /// State offers only pending and available.
        /// </summary>
        private static readonly List<FilterMap> _filterMap = new List<FilterMap>
        {
            new FilterMap(Parameters.CidrBlock, "cidr"), 
            new FilterMap(Parameters.DhcpOptionsId, "dhcp-options-id"), 
            new FilterMap("Default", "isDefault").WithBoolean(), 
            new FilterMap(Parameters.State, "state").WithValues("pending", "available"), 
            new FilterMap(Parameters.TagKey, "tag-key"), 
            new FilterMap(Parameters.TagValue, "tag-value"), 
            new FilterMap(Parameters.VpcId, "vpc-id")
        };
    }
}
