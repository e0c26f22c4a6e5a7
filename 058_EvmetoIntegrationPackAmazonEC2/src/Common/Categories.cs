/*
 * Holds the category labels for grouping EC2 actions as constant strings. The text of each
 * constant, not its member name, is the label, so changing the text changes what is shown and
 * matched.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Common
{
    public static class Categories
    {
        public const string DhcpOptions = "DHCP Options";
        public const string AMIs = "AMIs";
        public const string BundleTasks = "Bundle Tasks";
        public const string CustomerGateways = "Customer Gateways";
        public const string Snapshots = "Snapshots";
        public const string Volumes = "Volumes";
        /// <summary>
        /// The member name and its text differ here, so any code comparing against the label must
        /// use "Elastic IPs".
        /// </summary>
        public const string ElasticIpAddresses = "Elastic IPs";
        /// <summary>
        /// The label drops the "Elastic" from the member name.
        /// </summary>
        public const string ElasticNetworkInterfaces = "Network Interfaces";
        public const string Instances = "Instances";
        public const string InternetGateways = "Internet Gateways";
        public const string KeyPairs = "Key Pairs";
        public const string PlacementGroups = "Placement Groups";
        public const string RouteTables = "Route Tables";
        public const string SecurityGroups = "Security Groups";
        /// <summary>
        /// This label holds spaces and a lowercase "and", so any match against it must use the text
        /// exactly.
        /// </summary>
        public const string RegionsAndAvailabilityZones = "Regions and Availability Zones";
        public const string Subnets = "Subnets";
        public const string Tags = "Tags";
        public const string VMImport = "VM Import";
        public const string VPCs = "VPCs";
        public const string VPNConnections = "VPN Connections";
        public const string VirtualPrivateGateways = "Virtual Private Gateways";
    }
}
