/*
 * Lists EC2 route tables that match the chosen filters and publishes one row per table with a
 * count. Each table's associations and routes are collapsed into comma-separated columns, so a
 * table with several routes still yields a single row. DoDesign and DoExecute both use the static
 * Filters map, and ToDictionary's keys match the declared outputs.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribeRouteTablesCommand : CommandBase
    {
        /// <summary>
        /// Filter names prefixed "association." or "route." target a table's associations or routes
        /// rather than the table itself; the State filter offers only active and blackhole.
        /// </summary>
        private static readonly List<FilterMap> Filters = new List<FilterMap>()
                {
                    new FilterMap("Association ID", "association.route-table-association-id"),
                    new FilterMap("Route Table ID", "route-table-id"),
                    new FilterMap("Subnet ID", "association.subnet-id"),
                    new FilterMap("Main", "association.main").WithBoolean(),
                    new FilterMap("Destination", "route.destination-cidr-block"),
                    new FilterMap("Gateway ID", "route.gateway-id"),
                    new FilterMap("Instance ID", "route.instance-id"),
                    new FilterMap("State", "route.state").WithValues("active", "blackhole"),
                    new FilterMap("Tag Key", "tag-key"),
                    new FilterMap("Tag Value", "tag-value"),
                    new FilterMap("VPC ID", "vpc-id"),
                };

        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(Filters);

            context.WithOutput("Route Table Count").AsNumber();
            context.WithOutput("Route Table ID");
            context.WithOutput("VPC ID");
            context.WithOutput("Tags");

            // Outputs fall into groups: table-level fields, propagating gateways, per-association
            // columns (Association ID, Subnet ID, Main) and per-route columns (Destination through
            // Status).
            context.WithOutput("Virtual Private Gateways");

            context.WithOutput("Association ID");
            context.WithOutput("Subnet ID");
            context.WithOutput("Main");

            context.WithOutput("Destination");
            context.WithOutput("Gateway ID");
            context.WithOutput("Instance ID");
            context.WithOutput("Network Interface ID");
            context.WithOutput("Status");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var filters = context.GetFilters(Filters);

            var request = new DescribeRouteTablesRequest { Filters = filters };
            var response = context.DescribeRouteTables(request);

            // Deferred: ToDictionary runs as PublishRange enumerates the tables.
            var routeTables = response.RouteTables.Select(ToDictionary);

            context.Publish("Route Table Count", context.PublishRange(routeTables));

            return response.ResponseMetadata;
        }

        private static Dictionary<string, object> ToDictionary(RouteTable source)
        {
            // Each per-association column is built by its own pass over the same Associations
            // sequence, in that sequence's order, with CsvOptions.IncludeEmpty. The route columns
            // do the same over Routes, except Status, which is joined with the default options.
            // For example, a table with two routes, one through a gateway and one through an
            // instance, gives a Destination column with two entries, and Gateway ID and Instance
            // ID are each built from both routes. Main is turned into text with ToString before
            // joining.
            return new Dictionary<string, object>
            {
                { "Route Table ID", source.RouteTableId },
                { "VPC ID", source.VpcId },
                { "Tags", source.Tags.GetDisplayValue() },
                { "Virtual Private Gateways", source.PropagatingVgws.Select(x => x.GatewayId).ToCsv() },
                { "Association ID", source.Associations.Select(x => x.RouteTableAssociationId).ToCsv(CsvOptions.IncludeEmpty) },
                { "Subnet ID", source.Associations.Select(x => x.SubnetId).ToCsv(CsvOptions.IncludeEmpty) },
                { "Main", source.Associations.Select(x => x.Main.ToString()).ToCsv(CsvOptions.IncludeEmpty) },
                { "Destination", source.Routes.Select(x => x.DestinationCidrBlock).ToCsv(CsvOptions.IncludeEmpty) },
                { "Gateway ID", source.Routes.Select(x => x.GatewayId).ToCsv(CsvOptions.IncludeEmpty) },
                { "Instance ID", source.Routes.Select(x => x.InstanceId).ToCsv(CsvOptions.IncludeEmpty) },
                { "Network Interface ID", source.Routes.Select(x => x.NetworkInterfaceId).ToCsv(CsvOptions.IncludeEmpty) },
                { "Status", source.Routes.Select(x => x.State).ToCsv() },
            };
        }
    }
}
