/*
 * Lists virtual private gateways. DoDesign declares filters and columns. DoExecute builds a
 * DescribeVpnGatewaysRequest from the chosen filters, maps each VpnGateway through ToDictionary,
 * and publishes the rows with VpnGatewayCount. Both phases share the static _filterMap, so a
 * filter's display name always maps to the same EC2 filter name.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribeVpnGatewaysCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);
            context.WithOutput(Parameters.VpnGatewayCount).AsNumber();
            context.WithOutput(Parameters.VpnGatewayId);
            context.WithOutput(Parameters.State);
            context.WithOutput(Parameters.Type);
            context.WithOutput(Parameters.AvailabilityZone);
            context.WithOutput(Parameters.Attachments);
            context.WithOutput(Parameters.Tags);
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribeVpnGatewaysRequest
            {
                Filters = context.GetFilters(_filterMap)
            };

            var response = context.DescribeVpnGateways(request);
            // Select is lazy, so rows are built as PublishRange enumerates them; the count comes
            // from PublishRange's return value.
            var result = response.VpnGateways.Select(ToDictionary);
            context.Publish(Parameters.VpnGatewayCount, context.PublishRange(result));
            return response.ResponseMetadata;
        }

        private static Dictionary<string, object> ToDictionary(VpnGateway source)
        {
            return new Dictionary<string, object>
            {
                {Parameters.VpnGatewayId, source.VpnGatewayId},
                {Parameters.State, source.State},
                {Parameters.Type, source.Type},
                {Parameters.AvailabilityZone, source.AvailabilityZone},
                {Parameters.Attachments, source.VpcAttachments.Select(attachment => attachment.VpcId).ToCsv()},
                {Parameters.Tags, source.Tags.GetDisplayValue()}
            };
        }

        /// <summary>
        /// VpcId here filters on attachment.vpc-id, which selects gateways attached to that VPC.
        /// Attachment and gateway state choices come from Options.
        /// </summary>
        private static readonly List<FilterMap> _filterMap = new List<FilterMap>
        {
            new FilterMap(Parameters.AttachmentState, "attachment.state").WithValues(Options.AttachmentStates), 
            new FilterMap(Parameters.VpcId, "attachment.vpc-id"), 
            new FilterMap(Parameters.AvailabilityZone, "availability-zone"), 
            new FilterMap(Parameters.State, "state").WithValues(Options.VpnGatewayState), 
            new FilterMap(Parameters.TagKey, "tag-key"), 
            new FilterMap(Parameters.TagValue, "tag-value"), 
            new FilterMap(Parameters.VpnGatewayId, "vpn-gateway-id")
        };
    }
}
