/*
 * Lists VPC subnets. DoDesign declares filters from _filters and the output columns. DoExecute
 * converts the chosen filters into a DescribeSubnetsRequest, projects each returned subnet into a
 * row keyed by the output names, and publishes the rows and their count. The same static list
 * drives both phases, so the display-to-EC2 filter mapping stays consistent.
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
    public class DescribeSubnetsCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filters);
            context.WithOutput(Parameters.SubnetId);
            context.WithOutput(Parameters.State);
            context.WithOutput(Parameters.VpcId);
            context.WithOutput(Parameters.CidrBlock);
            context.WithOutput(Parameters.AvailableIpAddressCount).AsNumber();
            // This literal name is shared with the row key in DoExecute and with the boolean
            // filter entry; all three must change together.
            context.WithOutput("Default for Availability Zone");
            context.WithOutput(Parameters.MapPublicIpOnLaunch);
            context.WithOutput(Parameters.Tags);
            context.WithOutput(Parameters.SubnetCount).AsNumber();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var filters = context.GetFilters(_filters);
            var request = new DescribeSubnetsRequest
            {
                Filters = filters
            };
            DescribeSubnetsResponse response = context.DescribeSubnets(request);
            // Row keys must equal the output names declared in DoDesign. The lambda is lazy and
            // runs as PublishRange enumerates the sequence.
            IEnumerable<Dictionary<string, object>> result = response.Subnets.Select(x => new Dictionary<string, object>
            {
                {Parameters.SubnetId, x.SubnetId},
                {Parameters.State, x.State},
                {Parameters.VpcId, x.VpcId},
                {Parameters.CidrBlock, x.CidrBlock},
                {Parameters.AvailableIpAddressCount, x.AvailableIpAddressCount},
                {"Default for Availability Zone", x.DefaultForAz},
                {Parameters.MapPublicIpOnLaunch, x.MapPublicIpOnLaunch},
                {Parameters.Tags, x.Tags.GetDisplayValue()}
            });

            context.Publish(Parameters.SubnetCount, context.PublishRange(result));
            return response.ResponseMetadata;
        }

        /// <summary>
        /// Availability Zone can be used as a filter but is not an output column. defaultForAz is a
        /// boolean filter, and State offers only pending and available.
        /// </summary>
        private static readonly List<FilterMap> _filters = new List<FilterMap>
        {
            new FilterMap(Parameters.AvailabilityZone, "availability-zone"),
            new FilterMap(Parameters.AvailableIpAddressCount, "available-ip-address-count"),
            new FilterMap(Parameters.CidrBlock, "cidr"), 
            new FilterMap("Default for Availability Zone", "defaultForAz").WithBoolean(),
            new FilterMap(Parameters.State, "state").WithValues("pending", "available"),
            new FilterMap(Parameters.SubnetId, "subnet-id"), 
            new FilterMap(Parameters.TagKey, "tag-key"), 
            new FilterMap(Parameters.TagValue, "tag-value"), 
            new FilterMap(Parameters.VpcId, "vpc-id")
        };
    }
}
