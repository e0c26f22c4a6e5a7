/*
 * Lists EC2 availability zones matching the chosen filters and publishes each zone's name, state,
 * region and messages, plus the zone count. The static filter map drives both the filter choices
 * offered at design time and the filters built at run time. ToDictionary keys mirror the declared
 * outputs.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribeAvailabilityZonesCommand : CommandBase
    {
        /// <summary>
        /// Region choices come from every region endpoint the SDK enumerates, using their system
        /// names such as us-east-1; State choices come from Options.AvailabilityZoneStates.
        /// </summary>
        private static readonly List<FilterMap> _filterMap = new List<FilterMap>
        {
            new FilterMap("Message", "message"),
            new FilterMap("Region", "region-name")
                .WithValues(RegionEndpoint.EnumerableAllRegions.Select(x => x.SystemName)),
            new FilterMap("State", "state")
                .WithValues(Options.AvailabilityZoneStates), new FilterMap("Name", "zone-name")
        };

        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);
            context.WithOutput("Availability Zone Count").AsNumber();
            context.WithOutput("Name");
            context.WithOutput("State");
            context.WithOutput("Region");
            context.WithOutput("Message");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribeAvailabilityZonesRequest
            {
                Filters = context.GetFilters(_filterMap)
            };

            var response = context.DescribeAvailabilityZones(request);
            // When the zone list is missing, publishing is skipped entirely, the count included.
            if (response.AvailabilityZones != null)
            {
                var results = response.AvailabilityZones.Select(ToDictionary);
                context.Publish("Availability Zone Count", context.PublishRange(results));
            }

            return response.ResponseMetadata;
        }

        private static Dictionary<string, object> ToDictionary(AvailabilityZone source)
        {
            // A zone can carry several messages, so the list is passed through ToCsv to fill the
            // single Message output.
            return new Dictionary<string, object>
            {
                { "Name", source.ZoneName},
                { "State", source.State},
                { "Region", source.RegionName },
                { "Message",  source.Messages.ToCsv() }
            };
        }
    }
}
