/*
 * Lists VPN connections. DoDesign declares filters from _filterMap and the output columns.
 * DoExecute turns the chosen filters into a DescribeVpnConnectionsRequest, maps each VpnConnection
 * to a row via ToDictionary, and publishes the rows with VpnConnectionCount. The same static
 * filter list serves both phases, so display names and EC2 filter names stay paired.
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
    public class DescribeVpnConnectionsCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);
            context.WithOutput(Parameters.VpnConnectionCount).AsNumber();
            context.WithOutput(Parameters.VpnConnectionId);
            context.WithOutput(Parameters.State);
            // This column receives CustomerGatewayConfiguration exactly as the response returns
            // it; ToDictionary does no reformatting.
            context.WithOutput(Parameters.CustomerGatewayConfiguration);
            context.WithOutput(Parameters.Type);
            context.WithOutput(Parameters.CustomerGatewayId);
            context.WithOutput(Parameters.VpnGatewayId);
            context.WithOutput(Parameters.Tags);
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribeVpnConnectionsRequest
            {
                Filters = context.GetFilters(_filterMap)
            };

            DescribeVpnConnectionsResponse response = context.DescribeVpnConnections(request);
            // Rows are built lazily as PublishRange enumerates them; the count output comes from
            // PublishRange's return value.
            IEnumerable<IDictionary<string, object>> result = response.VpnConnections.Select(ToDictionary);
            context.Publish(Parameters.VpnConnectionCount, context.PublishRange(result));
            return response.ResponseMetadata;
        }

        /// <summary>
        /// Keys match the output names declared in DoDesign. All columns are copied directly except
        /// Tags, which goes through GetDisplayValue.
        /// </summary>
        private static IDictionary<string, object> ToDictionary(VpnConnection source)
        {
            return new Dictionary<string, object>
            {
                {Parameters.VpnConnectionId, source.VpnConnectionId},
                {Parameters.State, source.State},
                {Parameters.CustomerGatewayConfiguration, source.CustomerGatewayConfiguration},
                {Parameters.Type, source.Type},
                {Parameters.CustomerGatewayId, source.CustomerGatewayId},
                {Parameters.VpnGatewayId, source.VpnGatewayId},
                {Parameters.Tags, source.Tags.GetDisplayValue()}
            };
        }

        /// <summary>
        /// Static-routes-only, destination CIDR and BGP ASN are filter-only: they narrow the
        /// request but have no output column. State choices come from Options.VpnConnectionState,
        /// and the static-routes flag is a boolean filter.
        /// </summary>
        private static readonly List<FilterMap> _filterMap = new List<FilterMap>
        {
            new FilterMap(Parameters.CustomerGatewayConfiguration, "customer-gateway-configuration"), 
            new FilterMap(Parameters.CustomerGatewayId, "customer-gateway-id"), 
            new FilterMap(Parameters.State, "state").WithValues(Options.VpnConnectionState), 
            new FilterMap(Parameters.StaticRoutesOnly, "option.static-routes-only").WithBoolean(), 
            new FilterMap(Parameters.Destination, "route.destination-cidr-block"), 
            new FilterMap("Border Gateway Protocol ASN", "bgp-asn"), 
            new FilterMap(Parameters.TagKey, "tag-key"), 
            new FilterMap(Parameters.TagValue, "tag-value"), 
            new FilterMap(Parameters.VpnConnectionId, "vpn-connection-id"), 
            new FilterMap(Parameters.VpnGatewayId, "vpn-gateway-id")
        };
    }
}
