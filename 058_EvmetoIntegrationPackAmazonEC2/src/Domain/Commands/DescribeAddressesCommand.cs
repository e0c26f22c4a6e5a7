/*
 * Lists EC2 addresses and publishes each one as a row of named outputs, plus a count. The static
 * filter map is shared by DoDesign, which offers its entries as filters, and DoExecute, which
 * turns the chosen values into request filters, so both sides use the same filter names.
 * ToDictionary flattens each address into keys that mirror the outputs declared in DoDesign.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Address = Amazon.EC2.Model.Address;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribeAddressesCommand : CommandBase
    {
        /// <summary>
        /// Each entry pairs the label shown to the user with the EC2 filter name sent to the
        /// service, e.g. "Public IP" becomes public-ip; Domain is limited to the two listed values.
        /// </summary>
        private static readonly List<FilterMap> _filterMap = new List<FilterMap>
        {
            new FilterMap("Domain", "domain")
                .WithValues(new[] { "standard", "vpc" }),
            new FilterMap("Instance ID", "instance-id"),
            new FilterMap("Public IP", "public-ip"),
            new FilterMap("Allocation ID", "allocation-id"),
            new FilterMap("Network Interface ID", "network-interface-id"),
            new FilterMap("Network Interface Owner ID", "network-interface-owner-id"),
            new FilterMap("Private IP", "private-ip-address")
        };

        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);
            context.WithOutput("Address Count").AsNumber();
            context.WithOutput("Public IP");
            context.WithOutput("Allocation ID");
            context.WithOutput("Domain");
            context.WithOutput("Instance ID");
            context.WithOutput("Association ID");
            context.WithOutput("Network Interface ID");
            context.WithOutput("Network Interface Owner ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribeAddressesRequest
            {
                Filters = context.GetFilters(_filterMap)
            };

            var response = context.DescribeAddresses(request);
            // When the response has no address list, nothing is published, not even the count.
            if (response.Addresses != null)
            {
                // Select is lazy, so each address is converted only as PublishRange enumerates the
                // results, and PublishRange's return value is published as Address Count.
                var results = response.Addresses.Select(ToDictionary);
                context.Publish("Address Count", context.PublishRange(results));
            }

            return response.ResponseMetadata;
        }
        
        /// <summary>
        /// Keys must match the output names in DoDesign; Private IP is a filter but not an output,
        /// so it has no key here.
        /// </summary>
        private static Dictionary<string, object> ToDictionary(Address address)
        {
            return new Dictionary<string, object>
            {
                { "Public IP", address.PublicIp},
                { "Allocation ID", address.AllocationId },
                { "Domain", address.Domain },
                { "Instance ID", address.InstanceId },
                { "Association ID", address.AssociationId},
                { "Network Interface ID", address.NetworkInterfaceId},
                { "Network Interface Owner ID", address.NetworkInterfaceOwnerId}
            };
        }
    }
}
