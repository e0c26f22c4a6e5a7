/*
 * Lists EC2 regions, optionally filtered by endpoint or region name, and publishes each region's
 * endpoint and name with a count. The same static filter map feeds both the design-time filter
 * list and the request filters, and the row keys equal the output names.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribeRegionsCommand : CommandBase
    {
        private static readonly List<FilterMap> _filterMap = new List<FilterMap>()
        {
            new FilterMap("Endpoint", "endpoint"),
            new FilterMap("Name", "region-name"),
        };

        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);

            context.WithOutput("Region Count").AsNumber();
            context.WithOutput("Endpoint");
            context.WithOutput("Name");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribeRegionsRequest
            {
                Filters = context.GetFilters(_filterMap)
            };

            var response = context.DescribeRegions(request);

            // Deferred: the conversion happens while PublishRange enumerates, not here.
            var regions = response.Regions.Select(ToDictionary);

            context.Publish("Region Count", context.PublishRange(regions));

            return response.ResponseMetadata;
        }

        /// <summary>
        /// RegionName is published under the shorter key "Name", which matches both the "Name"
        /// filter and the "Name" output.
        /// </summary>
        private static Dictionary<string, object> ToDictionary(Region source)
        {
            return new Dictionary<string, object>
            {
                { "Endpoint", source.Endpoint },
                { "Name", source.RegionName },
            };
        }
    }
}
