/*
 * Holds the fixed text labels for the Amazon EC2 integration: the connection settings (credentials
 * and region), the operation names, and the names of the many fields an EC2 request or result can
 * carry. Every member is a public const string, so there is no state, no instance and no required
 * call order, and callers simply refer to a name. C# copies const values into each compiled
 * caller, so an edited value takes effect elsewhere only once those callers are rebuilt. Several
 * distinct constants hold identical text, which matters wherever these strings are compared or
 * used as keys.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Common
{
    /// <summary>
    /// A static class cannot be instantiated or inherited, so these values are reached only as
    /// Parameters.Name. They are plain strings compared by exact text, so any change to spacing,
    /// case or punctuation changes what every caller sees and matches against.
    /// </summary>
    public static class Parameters
    {
        /// <summary>
        /// Connection settings: the label for the whole configuration block, then the two
        /// credential field labels and the region label. These constants are only field names; no
        /// credential value is stored here.
        /// </summary>
        public const string AmazonConfiguration = "Amazon Web Services";
        public const string SecretAccessKey = "Secret Access Key";
        public const string AccessKeyId = "Access Key ID";
        /// <summary>
        /// Region and RegionName further down both hold "Region", so the two compare equal and
        /// cannot be told apart by their text alone.
        /// </summary>
        public const string Region = "Region";

        /// <summary>
        /// Operation names. The text does not always mirror the constant name: CopyImage reads
        /// "Copy AMI" and RunInstance reads "Launch Instances". When tracing where an operation is
        /// referred to, search by value as well as by name.
        /// </summary>
        public const string AttachNetworkInterface = "Attach Network Interface";
        public const string AttachVolume = "Attach Volume";
        public const string CopyImage = "Copy AMI";
        public const string CopySnapshot = "Copy Snapshot";
        public const string CreateImage = "Create Image";
        public const string CreateSnapshot = "Create Snapshot";
        public const string CreateVolume = "Create Volume";
        public const string DeleteSnapshot = "Delete Snapshot";
        public const string DeleteVolume = "Delete Volume";
        public const string DetachNetworkInterface = "Detach Network Interface";
        public const string DetachVolume = "Detach Volume";
        public const string DeregisterImage = "Deregister Image.";
        public const string GetObjects = "Get Objects";
        public const string RunEc2Action = "Run EC2 Action";
        public const string RunInstance = "Launch Instances";
        public const string RebootInstance = "Reboot Instance";
        public const string StartInstance = "Start Instance";
        public const string StopInstance = "Stop Instance";
        public const string TerminateInstance = "Terminate Instance";

        /// <summary>
        /// From here on are field labels, mostly in alphabetical order by constant name, though
        /// Action, Category and ObjectType at the start sit outside that order. A repeated constant
        /// name is a compile error, but a repeated value is not, and the list already holds
        /// several, so check the whole list before adding an entry.
        /// </summary>
        public const string Action = "Action";
        public const string Category = "Category";
        public const string ObjectType = "Object Type";
        public const string AddressCount = "Address Count";
        public const string AllocationId = "Allocation ID";
        public const string AllowReassociation = "Allow Reassociation";
        public const string AllowReassignment = "Allow Reassignment";
        public const string Architecture = "Architecture";
        public const string AssociationId = "Association ID";
        public const string AssociatedWith = "Associated With";
        public const string AttachmentId = "Attachment ID";
        public const string AttachmentOwnerId = "Attachment Owner";
        public const string Attachments = "Attachments";
        public const string AttachmentState = "Attachment State";
        public const string AttachmentStatus = "Attachment Status"; 
        public const string AttachedVpcs = "Attached VPCs";
        public const string AvailabilityZoneCount = "Availability Zone Count";
        public const string AttachTime = "Attach Time";
        public const string Attribute = "Attribute";
        public const string AutoEnableIo = "Auto Enable IO";
        public const string AvailableIpAddressCount = "Available IP Address Count";
        /// <summary>
        /// AvailabilityZone's text is only "Zone", while ZoneName near the end is "Name". Neither
        /// text contains the words of its constant name.
        /// </summary>
        public const string AvailabilityZone = "Zone";
        public const string BgpAsn = "Border Gateway Protocol ASN";
        public const string BlockDeviceMapping = "Block Device Mapping";
        public const string BlockDeviceMappingCount = "Block Device Mapping Count";
        public const string BlockDeviceMappingType = "Block Device Mapping Type";
        public const string BundleTaskCount = "Bundle Task Count";
        public const string BundleId = "Bundle ID";
        public const string BytesConverted = "Bytes Converted";
        public const string CidrBlock = "CIDR Block";
        public const string ClientToken = "Client Token";
        public const string ConfigurationCount = "Configuration Count";
        public const string ConsoleOutput = "Console Output";
        public const string CopySnapshotId = "Copy Snapshot ID";
        public const string ConversionTaskId = "Conversion Task ID";
        public const string CreateTime = "Created";
        public const string CurrentState = "Current State";
        public const string CustomerGatewayConfiguration = "Customer Gateway Configuration";
        public const string CustomerGatewayCount = "Customer Gateway Count";
        public const string CustomerGatewayId = "Customer Gateway ID";
        /// <summary>
        /// Default, DefaultForAz and IsDefault are three separate labels with different text, so
        /// each compares unequal to the others.
        /// </summary>
        public const string Default = "Default";
        public const string DefaultForAz = "Default for Availability Zone";
        public const string DeleteOnTermination = "Delete On Termination";
        public const string Description = "Description";
        public const string Destination = "Destination";
        /// <summary>
        /// DestinationCidrBlock holds the same text as Destination, so the two are interchangeable
        /// wherever only the string is seen.
        /// </summary>
        public const string DestinationCidrBlock = "Destination";
        public const string DeviceIndex = "Device Index";
        public const string DeviceName = "Device Name";
        public const string DhcpConfiguration = "DHCP Configuration";
        public const string DhcpOptionsCount = "DHCP Options Count";
        public const string DhcpOptionsId = "DHCP Options ID";
        public const string DisableApiTermination = "Disable Termination Protection";
        public const string Domain = "Domain";
        public const string DomainName = "Domain Name";
        public const string DomainNameCount = "Domain Name Count";
        public const string DomainNameServer = "Domain Name Server";
        public const string DomainNameServerCount = "Domain Name Server Count";
        /// <summary>
        /// The Ebs-prefixed labels reuse text from general ones. EbsDeleteOnTermination equals
        /// DeleteOnTermination, EbsIops equals Iops, EbsSnapshotId equals SnapshotId, and
        /// EbsVolumeType equals VolumeType. Any lookup keyed by text treats each of these pairs as
        /// one field.
        /// </summary>
        public const string EbsDeleteOnTermination = "Delete On Termination";
        public const string EbsIops = "IOPS";
        public const string EbsSnapshotId = "Snapshot ID";
        /// <summary>
        /// EbsVolumeSize reads "Volume Size" while VolumeSize further down reads "Capacity (GiB)".
        /// These two stay distinct despite their similar names.
        /// </summary>
        public const string EbsVolumeSize = "Volume Size";
        public const string EbsVolumeType = "Volume Type";
        public const string EbsOptimized = "Launch as an EBS-Optimized Instance";
        public const string Egress = "Egress";
        public const string EnableDnsSupport = "Enable DNS Support";
        public const string EnableDnsHostnames = "Enable DNS Hostnames";
        public const string Endpoint = "Endpoint";
        public const string ErrorCode = "Error Code";
        public const string ErrorMessage = "Error Message";
        public const string EventCode = "Event Code";
        public const string EventCount = "Event Count";
        public const string EventDescription = "Event Description";
        public const string EventNotBefore = "Event Not Before";
        public const string EventNotAfter = "Event Not After";
        public const string ExecutableBy = "Executable By";
        public const string ExpirationTime = "Expiration Time";
        public const string ExportTaskId = "Export Task ID";
        public const string Force = "Force";
        public const string GatewayId = "Gateway ID";
        public const string GroupId = "Group ID";
        public const string GroupName = "Group Name";
        public const string Hypervisor = "Hypervisor";
        /// <summary>
        /// The label text is "IAM Role", not the words of the constant name, so matching must use
        /// the text as written here.
        /// </summary>
        public const string IamInstanceProfileName = "IAM Role";
        public const string IcmpCode = "ICMP Code";
        public const string IcmpType = "ICMP Type";
        public const string ImageCount = "AMI Count";
        public const string ImageFormat = "Image Format";
        public const string ImageName = "AMI Name";
        public const string ImageDescription = "AMI Description";
        /// <summary>
        /// The unit is part of the label text itself, as with RootVolumeSize and VolumeSize.
        /// Anything matching on these strings must include the parenthesised unit exactly.
        /// </summary>
        public const string ImageSize = "Image Size (bytes)";
        public const string ImageId = "AMI ID";
        public const string ImportManifestUrl = "Import Manifest URL";
        public const string ImageLocation = "AMI Manifest Path";
        public const string InstanceCount = "Instance Count";
        public const string ImageType = "Image Type";
        public const string ImpairedSince = "Impaired Since";
        public const string InstanceId = "Instance ID";
        /// <summary>
        /// InstanceState, State, BundleState and ZoneState all hold "State". InstanceStatus also
        /// shares "Status" with Status, so the distinct names exist only in code and not in the
        /// text.
        /// </summary>
        public const string InstanceState = "State";
        public const string InstanceStatus = "Status";
        public const string InstanceType = "Instance Type";
        /// <summary>
        /// InstanceTenancy and Tenancy both hold "Tenancy".
        /// </summary>
        public const string InstanceTenancy = "Tenancy";
        public const string InternetGatewayCount = "Internet Gateway Count";
        public const string InternetGatewayId = "Internet Gateway ID";
        public const string InstanceInitiatedShutdownBehavior = "On Instance Initiated Shutdown";
        public const string Iops = "IOPS";
        public const string IpAddress = "IP Address";
        public const string IpProtocol = "IP Protocol";
        public const string IsDefault = "Is Default";
        public const string IsPublic = "Is Public";
        public const string KeyPairCount = "Key Pair Count";
        public const string KernelId = "Kernel ID";
        public const string KeyFingerprint = "Key Fingerprint";
        public const string KeyMaterial = "Key Material";
        public const string Key = "Key";
        public const string KeyName = "Key Pair Name";
        public const string LaunchIndex = "Launch Index";
        public const string LaunchTime = "Launch Time";
        public const string LaunchPermission = "Launch Permission";
        public const string LaunchPermissionCount = "Launch Permission Count";
        public const string Lifecyle = "Lifecyle";
        public const string Main = "Main";
        public const string MacAddress = "MAC Address";
        public const string ManifestLocation = "Manifest Location";
        public const string MapPublicIpOnLaunch = "Map Public IP On Launch";
        /// <summary>
        /// MinInstanceCount and MaxInstanceCount label a pair of bounds. Together with
        /// NumberOfInstances and InstanceCount they make four different strings about instance
        /// numbers, none equal to another.
        /// </summary>
        public const string MaxInstanceCount = "Maximum Number of Instances";
        public const string Message = "Message";
        public const string MinInstanceCount = "Minimum Number of Instances";
        public const string Monitoring = "Monitoring";
        public const string MonitoringState = "Monitoring State";
        public const string Name = "Name";
        public const string NatInstanceId = "NAT Instance ID";
        public const string NetbiosNodeType = "NetBIOS Node Type";
        public const string NetbiosNameServer = "NetBIOS Name Server";
        public const string NetbiosNameServerCount = "NetBIOS Name Server Count";
        public const string NetworkAclId = "Network ACL ID";
        public const string NetworkInterfaceCount = "Network Interface Count";
        public const string NetworkInterfaceId = "Network Interface ID";
        public const string NetworkInterfaceOwnerId = "Network Interface Owner ID";
        public const string NewAssociationId = "New Association ID";
        public const string NoDevice = "No Device";
        public const string NoReboot = "No Reboot";
        public const string NtpServer = "NTP Server";
        public const string NtpServerCount = "NTP Server Count";
        public const string NumberOfInstances = "Number of Instances";
        public const string OwnerAlias = "Owner Alias";
        public const string OwnerId = "Owner";
        public const string OldAssociationId = "Old Association ID";
        public const string Platform = "Platform";
        public const string PortRange = "Port Range";
        /// <summary>
        /// PortRangeFrom and PortRangeTo label the two ends of the range named by PortRange. Each
        /// has its own text, so the three stay distinct.
        /// </summary>
        public const string PortRangeFrom = "First Port in Range";
        public const string PortRangeTo = "Last Port in Range";
        public const string PlacementGroupCount = "Placement Group Count";
        public const string PlacementGroupName = "Placement Group";
        public const string PreviousState = "Previous State";
        public const string PrivateKeyFile = "Private Key File";
        public const string ProductCode = "Product Code";
        public const string ProductType = "Product Type";
        public const string Progress = "Progress";
        public const string PublicKeyMaterial = "Public Key Material";
        public const string PublicIp = "Public IP";
        public const string PublicDnsName = "Public DNS";
        public const string PrimaryIp = "Primary IP";
        public const string PrivateDnsName = "Private DNS";
        public const string PrivateIpAddress = "Private IP";
        public const string PrivateIpAddresses = "Secondary Private IPs";
        public const string Protocol = "Protocol";
        public const string Propagated = "Propagated";
        public const string RamdiskId = "RAM Disk ID";
        /// <summary>
        /// Same text as Region in the connection group at the top.
        /// </summary>
        public const string RegionName = "Region";
        public const string RegionCount = "Region Count";
        public const string RequestId = "Request ID";
        public const string RequesterId = "Requester ID";
        public const string ReservationId = "Reservation";
        public const string ResourceCount = "Resource Count";
        public const string ResourceId = "Resource ID";
        public const string ResourceType = "Resource Type";
        public const string RootDeviceName = "Root Device";
        public const string RootDeviceType = "Root Device Type";
        public const string RootVolumeType = "Root Volume Type";
        /// <summary>
        /// Of the two root volume labels, only RootVolumeSize carries its unit ("GiB") in the text.
        /// </summary>
        public const string RootVolumeSize = "Root Volume Size (GiB)";
        public const string RouteCount = "Route Count";
        public const string RouteTableCount = "Route Table Count";
        public const string RouteTableId = "Route Table ID";
        public const string RuleAction = "Rule Action";
        public const string RuleNumber = "Rule Number";
        /// <summary>
        /// S3 labels: the bucket and prefix name a storage location, and the upload policy and its
        /// signature are paired fields. All of these are field names only.
        /// </summary>
        public const string S3AwsAccessKey = "S3 AWS Access Key ID";
        public const string S3Bucket = "S3 Bucket";
        public const string S3Prefix = "S3 Prefix";
        public const string S3UploadPolicy = "S3 Upload Policy";
        public const string S3UploadPolicySignature = "S3 Upload Policy Signature";
        public const string SecurityGroupCount = "Security Group Count";
        public const string SecurityGroupId = "Security Group ID";
        public const string SecurityGroupName = "Security Group Name";
        public const string SecurityGroups = "Security Groups";
        public const string ShutdownBehavior = "Shutdown Behavior";
        public const string SnapshotCount = "Snapshot Count";
        /// <summary>
        /// SnapshotId shares its text with EbsSnapshotId, whereas CopySnapshotId and
        /// SourceSnapshotId each have their own.
        /// </summary>
        public const string SnapshotId = "Snapshot ID";
        public const string Source = "Source";
        public const string SourceDestCheck = "Source/Dest. Check";
        public const string SourceImageId = "Source Image ID";
        public const string SourceRegion = "Source Region";
        public const string SourceSnapshotId = "Source Snapshot ID";
        public const string SpotInstanceRequestId = "Spot Instance Request ID";
        public const string StartTime = "Started";
        public const string State = "State";
        public const string StatusMessage = "Status Message";
        public const string StateReasonCode = "State Reason Code";
        public const string StateReasonMessage = "State Reason Message";
        public const string StaticRoutesOnly = "Static Routes Only";
        public const string Status = "Status";
        public const string Strategy = "Strategy";
        public const string SubnetCount = "Subnet Count";
        public const string SubnetId = "Subnet ID";
        public const string SystemStatus = "System Status";
        public const string Tag = "Tag";
        public const string Tags = "Tags";
        public const string TagCount = "Tag Count";
        public const string TagKey = "Tag Key";
        public const string TagValue = "Tag Value";
        public const string Target = "Target";
        public const string TargetEnvironment = "Target Environment";
        public const string Tenancy = "Tenancy";
        public const string Timestamp = "Timestamp";
        public const string Type = "Type";
        public const string BundleState = "State";
        public const string UpdateTime = "Updated";
        public const string UserData = "User Data";
        /// <summary>
        /// UserId's text names an account number rather than repeating the constant name.
        /// </summary>
        public const string UserId = "AWS Account Number";
        public const string Value = "Value";
        public const string VirtualizationType = "Virtualization";
        public const string VirtualName = "Virtual Name";
        public const string VirtualPrivateGateways = "Virtual Private Gateways";
        /// <summary>
        /// The text of the three VpnStaticRoute labels differs from their constant names, so match
        /// them by the exact text shown here.
        /// </summary>
        public const string VpnStaticRouteDestinationCidrBlock = "VPN Status Route Destination CIDR Block";
        public const string VpnStaticRouteSource = "VPN Status Route Source";
        public const string VpnStaticRouteState = "VPN Status Route State";
        public const string VpnTunnelAcceptedRouteCount = "VPN Tunnel Accepted Route Count";
        public const string VpnTunnelOutsideIpAddress = "VPN Tunnel Outside IP Address";
        public const string VpnTunnelStatus = "VPN Tunnel Status";
        public const string VpnTunnelLastStatusChange = "VPN Tunnel Last Status Change";
        public const string VpnTunnelStatusMessage = "VPN Tunnel Status Message";
        public const string VolumeCount = "Volume Count";
        public const string VolumeId = "Volume ID";
        /// <summary>
        /// VolumeSize reads "Capacity (GiB)" and differs from EbsVolumeSize's "Volume Size", even
        /// though VolumeType and EbsVolumeType share one text.
        /// </summary>
        public const string VolumeSize = "Capacity (GiB)";
        public const string VolumeType = "Volume Type";
        public const string VpcCount = "VPC Count";
        public const string VpcId = "VPC ID";
        public const string VpnConnectionCount = "VPN Connection Count";
        public const string VpnConnectionId = "VPN Connection ID";
        public const string VpnGatewayCount = "VPN Gateway Count";
        public const string VpnGatewayId = "VPN Gateway ID";
        /// <summary>
        /// This is only a field label; no password value is held in this class.
        /// </summary>
        public const string WindowsPassword = "Administrator Password";
        /// <summary>
        /// ZoneName's text is "Name", equal to Name, and ZoneState's is "State", equal to State.
        /// Zone fields are therefore told apart only by constant name in code, never by their text.
        /// </summary>
        public const string ZoneName = "Name";
        public const string ZoneState = "State";
    }
}
