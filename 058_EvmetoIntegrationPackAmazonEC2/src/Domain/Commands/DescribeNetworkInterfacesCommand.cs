/*
 * Lists EC2 network interfaces that match the filters the user chose, and publishes one row of
 * values per interface plus a count. DoDesign declares the available filters from the shared
 * static map and declares the output names. DoExecute uses that same map to turn the filter values
 * into an EC2 request, calls the service, converts each returned interface with ToDictionary and
 * hands the rows to PublishRange. The dictionary keys mirror the output names declared in
 * DoDesign, so adding a field means adding both an output and a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribeNetworkInterfacesCommand : CommandBase
    {
        /// <summary>
        /// Static table that pairs each display name shown to the user with the EC2 filter name
        /// sent in the request. DoDesign and DoExecute both read it, so one edit here changes both
        /// the offered filters and how they are translated. Entries with WithValues, WithBoolean or
        /// WithDatetime carry extra configuration beyond a plain text value.
        /// </summary>
        private static readonly List<FilterMap> _filterMap = new List<FilterMap>()
                {
                    new FilterMap("Association ID", "association.association-id"),
                    new FilterMap("Allocation ID", "association.allocation-id"),
                    new FilterMap("Attachment Owner", "association.ip-owner-id"),
                    new FilterMap("Public IP", "association.public-ip"),
                    new FilterMap("Attachment ID", "attachment.attachment-id"),
                    new FilterMap("Instance ID", "attachment.instance-id"),
                    new FilterMap("Device Index", "attachment.device-index"),
                    new FilterMap("Attachment Status", "attachment.status").WithValues(Options.AttachmentStates),
                    new FilterMap("Attach Time", "attachment.attach-time").WithDatetime(),
                    new FilterMap("Delete On Termination", "attachment.delete-on-termination").WithBoolean(),
                    new FilterMap("Zone", "availability-zone"),
                    new FilterMap("Description", "description"),
                    new FilterMap("Security Group ID", "group-id"),
                    new FilterMap("Security Group Name", "group-name"),
                    new FilterMap("MAC Address", "mac-address"),
                    new FilterMap("Network Interface ID", "network-interface-id"),
                    new FilterMap("Owner", "owner-id"),
                    new FilterMap("Private IP", "private-ip-address"),
                    new FilterMap("Private DNS", "private-dns-name"),
                    new FilterMap("Requester ID", "requester-id"),
                    new FilterMap("Source/Dest. Check", "source-dest-check").WithBoolean(),
                    new FilterMap("Status", "status").WithValues(Options.NetworkInterfaceStatuses),
                    new FilterMap("Subnet ID", "subnet-id"),
                    new FilterMap("Tag Key", "tag-key"),
                    new FilterMap("Tag Value", "tag-value"),
                    new FilterMap("VPC ID", "vpc-id"),
                };

        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);

            // The count is the only output marked as a number; the other outputs are declared with
            // no type call.
            context.WithOutput("Network Interface Count").AsNumber();
            context.WithOutput("Network Interface ID");
            context.WithOutput("Subnet ID");
            context.WithOutput("VPC ID");
            context.WithOutput("Zone");
            context.WithOutput("Description");
            context.WithOutput("Owner");
            context.WithOutput("Requester ID");
            context.WithOutput("Status");
            context.WithOutput("MAC Address");
            context.WithOutput("Private IP");
            context.WithOutput("Private DNS");
            context.WithOutput("Source/Dest. Check");
            context.WithOutput("Security Groups");
            context.WithOutput("Attachment ID");
            context.WithOutput("Instance ID");
            context.WithOutput("Public IP");
            context.WithOutput("Public DNS");
            context.WithOutput("Attachment Owner");
            context.WithOutput("Allocation ID");
            context.WithOutput("Association ID");
            context.WithOutput("Tags");
            context.WithOutput("Secondary Private IPs");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribeNetworkInterfacesRequest
            {
                Filters = context.GetFilters(_filterMap),
            };

            var response = context.DescribeNetworkInterfaces(request);

            // Select is deferred, so ToDictionary runs only when PublishRange enumerates the
            // sequence, not at this line.
            var networkInterfaces = response.NetworkInterfaces.Select(ToDictionary);

            // The value PublishRange returns is published under the count output, so the count is
            // whatever PublishRange reports for the rows it handled.
            context.Publish("Network Interface Count", context.PublishRange(networkInterfaces));

            // Only the service metadata goes back to the base class; the row data has already been
            // published through the context.
            return response.ResponseMetadata;
        }

        private static Dictionary<string, object> ToDictionary(NetworkInterface source)
        {
            // Collection-initializer entries go through Add, so a repeated key here would throw;
            // the attachment and association fields below use the indexer instead, which adds or
            // overwrites. Security groups and secondary private IPs are each flattened to a single
            // comma-separated string of group IDs or addresses.
            var hash = new Dictionary<string, object>
            {
                { "Network Interface ID", source.NetworkInterfaceId },
                { "Subnet ID", source.SubnetId },
                { "VPC ID", source.VpcId },
                { "Zone", source.AvailabilityZone },
                { "Description", source.Description },
                { "Owner", source.OwnerId },
                { "Requester ID", source.RequesterId },
                { "Status", source.Status },
                { "MAC Address", source.MacAddress },
                { "Private IP", source.PrivateIpAddress },
                { "Private DNS", source.PrivateDnsName },
                { "Source/Dest. Check", source.SourceDestCheck },
                { "Security Groups", source.Groups.Select(x => x.GroupId).ToCsv() },
                { "Tags", source.TagSet.GetDisplayValue() },
                { "Secondary Private IPs", source.PrivateIpAddresses.Select(x => x.PrivateIpAddress).ToCsv() },
            };

            // An unattached interface has no Attachment, so its row lacks the Attachment ID and
            // Instance ID keys altogether instead of holding null values for them.
            if (source.Attachment != null)
            {
                var attachment = source.Attachment;
                hash["Attachment ID"] = attachment.AttachmentId;
                hash["Instance ID"] = attachment.InstanceId;
            }

            // Without an association the five association keys are also left out. For example, an
            // interface with an attachment but no association yields a row that has Attachment ID
            // and Instance ID but no Public IP.
            if (source.Association != null)
            {
                var association = source.Association;
                hash["Public IP"] = association.PublicIp;
                hash["Public DNS"] = association.PublicDnsName;
                hash["Attachment Owner"] = association.IpOwnerId;
                hash["Allocation ID"] = association.AllocationId;
                hash["Association ID"] = association.AssociationId;
            }

            return hash;
        }
    }
}
