/*
 * Lists individual routes rather than tables. It sends a route-table describe request with the
 * chosen filters, then flattens every route of every returned table into its own row, tagged with
 * the owning table's ID. The published count is therefore a route count, not a table count. The
 * static Filters map is shared by DoDesign and DoExecute, and row keys match the declared outputs.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribeRoutesCommand : CommandBase
    {
        private static readonly List<FilterMap> Filters = new List<FilterMap>()
                {
                    new FilterMap("Route Table ID", "route-table-id"),
                    new FilterMap("Gateway ID", "route.gateway-id"),
                    new FilterMap("Instance ID", "route.instance-id"),
                    new FilterMap("State", "route.state").WithValues("active", "blackhole"),
                };

        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(Filters);

            context.WithOutput("Route Count").AsNumber();
            context.WithOutput("Route Table ID");
            context.WithOutput("Destination");
            context.WithOutput("Gateway ID");
            context.WithOutput("Instance ID");
            context.WithOutput("State");
            context.WithOutput("Owner");
            context.WithOutput("Network Interface ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var filters = context.GetFilters(Filters);

            // No separate route request exists here; routes are read out of the route tables that
            // the describe call returns.
            var request = new DescribeRouteTablesRequest { Filters = filters };
            var response = context.DescribeRouteTables(request);

            // The nested from clauses flatten tables into routes: two tables with three routes and
            // one route give four rows, and a table with no routes contributes none. Each row
            // copies ToDictionary's result and then adds Route Table ID through the initializer's
            // Add, which succeeds because ToDictionary never sets that key.
            var routeTables = from routeTable in response.RouteTables
                              from route in routeTable.Routes
                              select new Dictionary<string, object>(ToDictionary(route))
                              {
                                  { "Route Table ID", routeTable.RouteTableId },
                              };

            context.Publish("Route Count", context.PublishRange(routeTables));

            return response.ResponseMetadata;
        }

        /// <summary>
        /// "Owner" here is the route's InstanceOwnerId, not the route table's owner.
        /// </summary>
        private static Dictionary<string, object> ToDictionary(Route source)
        {
            return new Dictionary<string, object>
            {
                { "Destination", source.DestinationCidrBlock },
                { "Gateway ID", source.GatewayId },
                { "Instance ID", source.InstanceId },
                { "Owner", source.InstanceOwnerId },
                { "Network Interface ID", source.NetworkInterfaceId },
                { "State", source.State },
            };
        }
    }
}
