/*
 * Lists EC2 DHCP option sets, filtered by ID or tag, and publishes each set's ID and tags together
 * with the number of sets. The same static filter map drives the filter list offered at design
 * time and the request filters built at run time. The dictionary keys in ToDictionary repeat the
 * output names.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribeDhcpOptionsCommand : CommandBase
    {
        private static readonly List<FilterMap> _filterMap = new List<FilterMap>
        {
            new FilterMap("DHCP Options ID", "dhcp-options-id"), 
            new FilterMap("Tag Key", "tag-key"),
            new FilterMap("Tag Value", "tag-value")
        };

        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);
            context.WithOutput("DHCP Options Count").AsNumber();
            context.WithOutput("DHCP Options ID");
            context.WithOutput("Tags");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribeDhcpOptionsRequest
            {
                Filters = context.GetFilters(_filterMap)
            };

            var response = context.DescribeDhcpOptions(request);

            // Each set becomes one result row as PublishRange enumerates, and the value it returns
            // is published as DHCP Options Count.
            var results = response.DhcpOptions.Select(ToDictionary);
            context.Publish("DHCP Options Count", context.PublishRange(results));

            return response.ResponseMetadata;
        }

        private static Dictionary<string, object> ToDictionary(DhcpOptions source)
        {
            // Only the ID and the tags are carried over, and the tag list is collapsed into one
            // display value.
            return new Dictionary<string, object>
            {
                { "DHCP Options ID", source.DhcpOptionsId},
                { "Tags", source.Tags.GetDisplayValue()}
            };
        }
    }
}
