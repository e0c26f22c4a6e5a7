/*
 * Lists EC2 placement groups, optionally filtered by name or state, and publishes each group's
 * name, strategy and state along with a count. DoDesign and DoExecute read the same filter map,
 * and ToDictionary's keys match the outputs that DoDesign declares.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribePlacementGroupsCommand : CommandBase
    {
        private List<FilterMap> _filterMap = new List<FilterMap>()
                {
                    new FilterMap("Name", "group-name"),
                    new FilterMap("State", "state").WithValues(new[] { "pending", "available", "deleting", "deleted" })
                };

        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);

            context.WithOutput("Placement Group Count").AsNumber();
            context.WithOutput("Group Name");
            context.WithOutput("Strategy");
            context.WithOutput("State");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribePlacementGroupsRequest
            {
                Filters = context.GetFilters(_filterMap)
            };

            var response = context.DescribePlacementGroups(request);

            // Deferred: each group is converted only when PublishRange enumerates the rows.
            var placementGroups = response.PlacementGroups.Select(ToDictionary);

            context.Publish("Placement Group Count", context.PublishRange(placementGroups));

            return response.ResponseMetadata;
        }

        private static Dictionary<string, object> ToDictionary(PlacementGroup source)
        {
            return new Dictionary<string, object>
            {
                { "Group Name", source.GroupName },
                { "Strategy", source.Strategy },
                { "State", source.State }
            };
        }
    }
}
