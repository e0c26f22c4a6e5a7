/*
 * Lists EC2 customer gateways that match the selected filters and publishes each gateway's ID,
 * state, type, IP address, BGP ASN and tags, followed by their count. The _filters list feeds both
 * the filter choices offered at design time and the request filters built at run time.
 * ToDictionary turns each gateway into a dictionary whose keys match the outputs declared in
 * DoDesign, and the result of PublishRange becomes the count.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribeCustomerGatewaysCommand : CommandBase
    {
        /// <summary>
        /// Each entry maps a display label to an EC2 filter name, e.g. "Border Gateway Protocol
        /// ASN" to bgp-asn; only State has a fixed set of values.
        /// </summary>
        private static readonly List<FilterMap> _filters = new List<FilterMap>
        {
            new FilterMap("Border Gateway Protocol ASN", "bgp-asn"), 
            new FilterMap("Customer Gateway ID", "customer-gateway-id"), 
            new FilterMap("IP Address", "ip-address"),
            new FilterMap("State", "state")
                .WithValues(Options.CustomerGatewayStates),
            new FilterMap("Type", "type"),
            new FilterMap("Tag Key", "tag-key"),
            new FilterMap("Tag Value", "tag-value")
        };

        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filters);
            context.WithOutput("Customer Gateway Count").AsNumber();
            context.WithOutput("Customer Gateway ID");
            context.WithOutput("State");
            context.WithOutput("Type");
            context.WithOutput("IP Address");
            context.WithOutput("Border Gateway Protocol ASN");
            context.WithOutput("Tags");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribeCustomerGatewaysRequest
            {
                Filters = context.GetFilters(_filters)
            };

            var response = context.DescribeCustomerGateways(request);

            // The conversion runs lazily while PublishRange walks the results.
            var results = response.CustomerGateways.Select(ToDictionary);
            context.Publish("Customer Gateway Count", context.PublishRange(results));

            return response.ResponseMetadata;
        }

        private static Dictionary<string, object> ToDictionary(CustomerGateway source)
        {
            // Tags are passed through GetDisplayValue so the whole tag list fits in the single
            // Tags output.
            return new Dictionary<string, object>
            {
                { "Customer Gateway ID", source.CustomerGatewayId},
                { "State", source.State},
                { "Type", source.Type},
                { "IP Address", source.IpAddress},
                { "Border Gateway Protocol ASN", source.BgpAsn},
                { "Tags", source.Tags.GetDisplayValue()},
            };
        }
    }
}
