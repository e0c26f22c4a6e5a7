/*
 * Lists EC2 tags together with the resources they belong to. DoDesign declares four filters and
 * the output columns. DoExecute builds a DescribeTagsRequest from the chosen filters, maps each
 * TagDescription to a row with ToDictionary, and publishes the rows with a count.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribeTagsCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);
            context.WithOutput(Parameters.TagCount).AsNumber();
            context.WithOutput(Parameters.TagKey);
            context.WithOutput(Parameters.ResourceId);
            context.WithOutput(Parameters.ResourceType);
            context.WithOutput(Parameters.TagValue);
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribeTagsRequest
            {
                Filters = context.GetFilters(_filterMap)
            };
            DescribeTagsResponse response = context.DescribeTags(request);
            // ToDictionary builds the rows lazily as PublishRange enumerates them. TagCount is
            // published from what PublishRange returns, not from a row field.
            IEnumerable<IDictionary<string, object>> result = response.Tags.Select(ToDictionary);
            context.Publish(Parameters.TagCount, context.PublishRange(result));
            return response.ResponseMetadata;
        }

        private static IDictionary<string, object> ToDictionary(TagDescription source)
        {
            return new Dictionary<string, object>
            {
                {Parameters.TagKey, source.Key},
                {Parameters.TagValue, source.Value},
                {Parameters.ResourceId, source.ResourceId},
                {Parameters.ResourceType, source.ResourceType},
            };
        }

        /// <summary>
        /// The tag filters here use the EC2 names key and value, not the tag-key and tag-value
        /// names used by the other describe commands. Resource type choices come from
        /// Options.AllResourceTypes.
        /// </summary>
        private static readonly List<FilterMap> _filterMap = new List<FilterMap>
        {
            new FilterMap(Parameters.TagKey, "key"),
            new FilterMap(Parameters.ResourceId, "resource-id"),
            new FilterMap(Parameters.ResourceType, "resource-type").WithValues(Options.AllResourceTypes), 
            new FilterMap(Parameters.TagValue, "value"),
        };
    }
}
