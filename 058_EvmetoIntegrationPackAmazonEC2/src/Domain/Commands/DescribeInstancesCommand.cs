/*
 * Lists EC2 instances that match the chosen filters and publishes one row per instance. DoDesign
 * registers the static filter table and declares a numeric count output plus one output per
 * instance field. DoExecute builds a DescribeInstances request from the same table. The results
 * arrive grouped into reservations, so the reservation overload of ToDictionary expands each
 * reservation into its instances. For each instance it calls the instance overload, then adds the
 * owner and reservation ID that only the reservation carries. The value PublishRange returns for
 * all rows is published as Instance Count.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    using global::Amazon.EC2.Model;
    using global::Amazon.Runtime;
    using Extensions;
    using Evmeto.Common.Extensions;
    using Evmeto.IntegrationPack.Amazon.EC2.Common;
    using Evmeto.IntegrationPack.Amazon.EC2.Extensions;
    using System.Collections.Generic;
    using System.Linq;

    public class DescribeInstancesCommand : CommandBase
    {
        /// <summary>
        /// Static table shared by DoDesign and DoExecute. Each entry pairs a display name with an
        /// EC2 filter name. Entries with WithValues offer a fixed list of choices: architecture,
        /// state and instance type take theirs from Options, and Root Device Type uses the SDK's
        /// RootDeviceType constants instead of string literals.
        /// </summary>
        private static List<FilterMap> _filterMap = new List<FilterMap>
        {
            new FilterMap("Architecture", "architecture").WithValues(Options.Architectures),
            new FilterMap("Zone", "availability-zone"),
            new FilterMap("Client Token", "client-token"),
            new FilterMap("Public DNS", "dns-name"),
            new FilterMap("Security Group ID", "group-id"),
            new FilterMap("Security Group Name", "group-name"),
            new FilterMap("AMI ID", "image-id"),
            new FilterMap("Instance ID", "instance-id"),
            new FilterMap("State", "instance-state-name").WithValues(Options.InstanceStates),
            new FilterMap("Instance Type", "instance-type").WithValues(Options.InstanceTypes),
            new FilterMap("Public IP", "ip-address"),
            new FilterMap("Kernel ID", "kernel-id"),
            new FilterMap("Key Pair Name", "key-name"),
            new FilterMap("Launch Index", "launch-index"),
            new FilterMap("Monitoring State", "monitoring-state").WithValues(new List<object> { "disabled", "enabled" }),
            new FilterMap("Owner", "owner-id"),
            new FilterMap("Placement Group", "placement-group-name"),
            new FilterMap("Platform", "platform").WithValues(new List<object> { "windows" }),
            new FilterMap("Private IP", "private-ip-address"),
            new FilterMap("Private DNS", "private-dns-name"),
            new FilterMap("Product Code", "product-code"),
            new FilterMap("RAM Disk ID", "ramdisk-id"),
            new FilterMap("Requester ID", "requester-id"),
            new FilterMap("Reservation", "reservation-id"),
            new FilterMap("Root Device", "root-device-name"),
            new FilterMap("Root Device Type", "root-device-type").WithValues(new List<object> { global::Amazon.EC2.RootDeviceType.Ebs, global::Amazon.EC2.RootDeviceType.InstanceStore }),
            new FilterMap("Source/Dest. Check", "source-dest-check").WithBoolean(),
            new FilterMap("Spot Instance Request ID", "spot-instance-request-id"),
            new FilterMap("State Reason Code", "state-reason-code"),
            new FilterMap("State Reason Message", "state-reason-message"),
            new FilterMap("Subnet ID", "subnet-id"),
            new FilterMap("Tag Key", "tag-key"),
            new FilterMap("Tag Value", "tag-value"),
            new FilterMap("Virtualization", "virtualization-type").WithValues(new List<object> { "paravirtual", "hvm" }),
            new FilterMap("Hypervisor", "hypervisor").WithValues(new List<object> { "ovm", "xen" }),
            new FilterMap("Network Interface ID", "network-interface.network-interface-id"),
            new FilterMap("VPC ID", "vpc-id"),
            new FilterMap("Network Interface ID", "network-interface.network-interface-id"),
            new FilterMap("MAC Address", "network-interface.mac-address"),
        };

        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);
            // Instance Count is numeric and Launch Time is a date-time. All other outputs keep the
            // default type, and their names are the keys written by the two ToDictionary
            // overloads.
            context.WithOutput("Instance Count").AsNumber();
            context.WithOutput("Reservation");
            context.WithOutput("Owner");
            context.WithOutput("Instance ID");
            context.WithOutput("AMI ID");
            context.WithOutput("State");
            context.WithOutput("Private DNS");
            context.WithOutput("Public DNS");
            context.WithOutput("Key Pair Name");
            context.WithOutput("Launch Index");
            context.WithOutput("Product Code");
            context.WithOutput("Instance Type");
            context.WithOutput("Launch Time").AsDateTime();
            context.WithOutput("Lifecyle");
            context.WithOutput("Placement Group");
            context.WithOutput("Kernel ID");
            context.WithOutput("RAM Disk ID");
            context.WithOutput("Platform");
            context.WithOutput("Private IP");
            context.WithOutput("Public IP");
            context.WithOutput("Source/Dest. Check");
            context.WithOutput("Security Groups");
            context.WithOutput("Subnet ID");
            context.WithOutput("Architecture");
            context.WithOutput("Root Device Type");
            context.WithOutput("Root Device");
            context.WithOutput("Spot Instance Request ID");
            context.WithOutput("Tags");
            context.WithOutput("Client Token");
            context.WithOutput("Network Interface ID");
            context.WithOutput("VPC ID");
            context.WithOutput("Virtualization");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // Filter values are resolved against the same table given to WithFilters, so the
            // display names used at design time and at run time agree.
            var filters = context.GetFilters(_filterMap);

            var request = new DescribeInstancesRequest { Filters = filters };
            var result = context.DescribeInstances(request);
            // SelectMany with the iterator overload turns each reservation into its instance rows.
            // For example, two reservations holding three and two instances give five rows.
            // Nothing runs until PublishRange enumerates the sequence.
            var output = result.Reservations.SelectMany(ToDictionary);

            // Publishes the value PublishRange returns under the numeric count output declared in
            // DoDesign.
            context.Publish("Instance Count", context.PublishRange(output));

            return result.ResponseMetadata;
        }

        /// <summary>
        /// Iterator that yields one row per instance in the reservation, built lazily. A
        /// reservation with no instances yields nothing.
        /// </summary>
        private static IEnumerable<IDictionary<string, object>> ToDictionary(Reservation source)
        {
            foreach (var instance in source.Instances)
            {
                var result = ToDictionary(instance);
                // Owner and Reservation are not read from the Instance object, so they are copied
                // from the enclosing reservation onto every row. The indexer adds these keys
                // because the instance dictionary does not hold them.
                result["Owner"] = source.OwnerId;
                result["Reservation"] = source.ReservationId;

                yield return result;
            }
        }

        /// <summary>
        /// Builds the per-instance row. Lists such as product codes, security group IDs and network
        /// interface IDs are each joined into one string with ToCsv, and tags are rendered through
        /// GetDisplayValue. Placement Group falls back to an empty string when Placement is null.
        /// Owner and Reservation are left for the reservation overload to add.
        /// </summary>
        private static IDictionary<string, object> ToDictionary(Instance source)
        {
            return new Dictionary<string, object>
            {
                { "Instance ID", source.InstanceId },
                { "AMI ID", source.ImageId },
                { "State", source.State.Name },
                { "Private DNS", source.PrivateDnsName },
                { "Public DNS", source.PublicDnsName },
                { "Key Pair Name", source.KeyName },
                { "Launch Time", source.LaunchTime },
                { "Launch Index", source.AmiLaunchIndex },
                { "Lifecyle", source.InstanceLifecycle },
                { "Product Code", source.ProductCodes.Select(x => x.ProductCodeId).ToCsv() },
                { "Instance Type", source.InstanceType },
                { "Placement Group", source.Placement != null ? source.Placement.GroupName : string.Empty },
                { "Kernel ID", source.KernelId },
                { "RAM Disk ID", source.RamdiskId },
                { "Platform", source.Platform },
                { "Private IP", source.PrivateIpAddress },
                { "Public IP", source.PublicIpAddress },
                { "Source/Dest. Check", source.SourceDestCheck },
                { "Security Groups", source.SecurityGroups.Select(x => x.GroupId).ToCsv() },
                { "Subnet ID", source.SubnetId },
                { "Architecture", source.Architecture },
                { "Root Device", source.RootDeviceName },
                { "Root Device Type", source.RootDeviceType },
                { "Tags", source.Tags.GetDisplayValue() },
                { "Spot Instance Request ID", source.SpotInstanceRequestId },
                { "Client Token", source.ClientToken },
                { "Network Interface ID", source.NetworkInterfaces.Select(x => x.NetworkInterfaceId).ToCsv() },
                { "VPC ID", source.VpcId },
                { "Virtualization", source.VirtualizationType },
            };
        }
    }
}
