/*
 * Keeps a fixed catalogue of EC2 actions, each pairing a display name and a category with the
 * command type that carries it out, and serves it through one shared instance. Designers list the
 * categories, then the action names in a chosen category, and finally ask for a command by that
 * category and name. The pair is looked up in the catalogue and a fresh command object is built
 * from the stored type by reflection. The catalogue is set when the factory is constructed, and
 * nothing in this class adds to it or removes from it, so every query reads the same entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain
{
    /// <summary>
    /// Each instance builds its own list from the same initializer, so separately created factories
    /// hold equal but distinct catalogues.
    /// </summary>
    public class CommandFactory
    {
        /// <summary>
        /// Shared instance that DesignContext.DesignCommand uses. It is created during static
        /// initialization of the class, before any static member is first read.
        /// </summary>
        public static CommandFactory Instance = new CommandFactory();

        /// <summary>
        /// Catalogue entries, each given in the order name, category, command type. Lookups compare
        /// names and categories by exact, case-sensitive string equality, so a caller's text must
        /// match a label here character for character, including any trailing space. The same name
        /// may sit under several categories, such as "Add Security Group" under both Network
        /// Interfaces and Instances, which is why lookups need the category as well. The order of
        /// entries only matters if a category and name pair repeats, because the earlier entry
        /// wins. Queries sort their results, so this order never shows to callers.
        /// </summary>
        private List<CommandInfo> _amazonCommands = new List<CommandInfo>
        {
            new CommandInfo("Confirm Product Instance","Amazon DevPay",typeof(ConfirmProductInstanceCommand)),
            new CommandInfo("Add Product Code","AMIs",typeof(AddProductCodeDescriptionCommand)),
            new CommandInfo("Add Launch Permissions ","AMIs",typeof(AddImagePermissions)),
            new CommandInfo("Change Description","AMIs",typeof(ChangeImageDescriptionCommand)),
            new CommandInfo("Copy AMI","AMIs",typeof(CopyImageCommand)),
            new CommandInfo("Create AMI","AMIs",typeof(CreateImageCommand)),
            new CommandInfo("Describe AMIs","AMIs",typeof(DescribeImagesCommand)),
            new CommandInfo("Deregister AMI","AMIs",typeof(DeregisterImageCommand)),
            new CommandInfo("Register AMI","AMIs",typeof(RegisterImageCommand)),
            new CommandInfo("Remove Launch Permissions ","AMIs",typeof(RemoveImagePermissions)),
            new CommandInfo("Reset Launch Permissions","AMIs",typeof(ResetImageAttributeCommand)),
            new CommandInfo("Bundle Instance","Bundle Tasks",typeof(BundleInstanceCommand)),
            new CommandInfo("Cancel Bundle Task","Bundle Tasks",typeof(CancelBundleTaskCommand)),
            new CommandInfo("Describe Bundle Tasks","Bundle Tasks",typeof(DescribeBundleTasksCommand)),
            new CommandInfo("Create Customer Gateway","Customer Gateways",typeof(CreateCustomerGatewayCommand)),
            new CommandInfo("Delete Customer Gateway","Customer Gateways",typeof(DeleteCustomerGatewayCommand)),
            new CommandInfo("Describe Customer Gateways","Customer Gateways",typeof(DescribeCustomerGatewaysCommand)),
            new CommandInfo("Associate DHCP Options","DHCP Options",typeof(AssociateDhcpOptionsCommand)),
            new CommandInfo("Describe DHCP Options","DHCP Options",typeof(DescribeDhcpOptionsCommand)),
            new CommandInfo("Create DHCP Options","DHCP Options",typeof(CreateDhcpOptionsAction)),
            new CommandInfo("Delete DHCP Options","DHCP Options",typeof(DeleteDhcpOptionsCommand)),
            new CommandInfo("Add Create Volume Permissions","Snapshots",typeof(AddCreateVolumePermissionsCommand)),
            new CommandInfo("Copy Snapshot","Snapshots",typeof(CopySnapshotCommand)),
            new CommandInfo("Create Snapshot","Snapshots",typeof(CreateSnapshotCommand)),
            new CommandInfo("Delete Snapshot","Snapshots",typeof(DeleteSnapshotCommand)),
            new CommandInfo("Describe Snapshots","Snapshots",typeof(DescribeSnapshotsCommand)),
            new CommandInfo("Remove Create Volume Permissions","Snapshots",typeof(RemoveCreateVolumePermissionsCommand)),
            new CommandInfo("Reset Create Volume Permissions","Snapshots",typeof(ResetSnapshotAttributeCommand)),
            new CommandInfo("Attach Volume","Volumes",typeof(AttachVolumeCommand)),
            new CommandInfo("Create Volume","Volumes",typeof(CreateVolumeCommand)),
            new CommandInfo("Delete Volume","Volumes",typeof(DeleteVolumeCommand)),
            new CommandInfo("Describe Volumes","Volumes",typeof(DescribeVolumesCommand)),
            new CommandInfo("Detach Volume","Volumes",typeof(DetachVolumeCommand)),
            new CommandInfo("Enable Volume IO","Volumes",typeof(EnableVolumeIoCommand)),
            new CommandInfo("Change Auto-Enable IO Setting","Volumes",typeof(ModifyVolumeAttributeCommand)),
            new CommandInfo("Allocate Address","Elastic IPs",typeof(AllocateAddressCommand)),
            new CommandInfo("Associate Address","Elastic IPs",typeof(AssociateAddressCommand)),
            new CommandInfo("Describe Addresses","Elastic IPs",typeof(DescribeAddressesCommand)),
            new CommandInfo("Disassociate Address","Elastic IPs",typeof(DisassociateAddressCommand)),
            new CommandInfo("Release Address","Elastic IPs",typeof(ReleaseAddressCommand)),
            new CommandInfo("Add Security Group","Network Interfaces",typeof(AddNetworkInterfaceSecurityGroupCommand)),
            new CommandInfo("Assign Private IP Address","Network Interfaces",typeof(AssignPrivateIpAddressCommand)),
            new CommandInfo("Attach Network Interface","Network Interfaces",typeof(AttachNetworkInterfaceCommand)),
            new CommandInfo("Change Description","Network Interfaces",typeof(ChangeNetworkInterfaceDescriptionCommand)),
            new CommandInfo("Change Source/Dest. Check","Network Interfaces",typeof(ChangeNetworkInterfaceSourceDestCheckCommand)),
            new CommandInfo("Create Network Interface","Network Interfaces",typeof(CreateNetworkInterfaceCommand)),
            new CommandInfo("Delete Network Interface","Network Interfaces",typeof(DeleteNetworkInterfaceCommand)),
            new CommandInfo("Describe Network Interfaces","Network Interfaces",typeof(DescribeNetworkInterfacesCommand)),
            new CommandInfo("Detach Network Interface","Network Interfaces",typeof(DetachNetworkInterfaceCommand)),
            new CommandInfo("Remove Security Group","Network Interfaces",typeof(RemoveNetworkInterfaceSecurityGroupCommand)),
            new CommandInfo("Add Security Group","Instances",typeof(AddSecurityGroupCommand)),
            new CommandInfo("Change Instance Type","Instances",typeof(ChangeInstanceTypeCommand)),
            new CommandInfo("Change Source/Dest. Check","Instances",typeof(ChangeSourceDestCheckCommand)),
            new CommandInfo("Change Termination Protection","Instances",typeof(ChangeTerminationProtectionCommand)),
            new CommandInfo("Change User Data","Instances",typeof(ChangeUserDataCommand)),
            new CommandInfo("Describe Instances","Instances",typeof(DescribeInstancesCommand)),
            new CommandInfo("Describe Instance Status","Instances",typeof(DescribeInstanceStatusCommand)),
            new CommandInfo("Get Console Output","Instances",typeof(GetConsoleOutputCommand)),
            new CommandInfo("Get Windows Password","Instances",typeof(GetPasswordDataCommand)),
            new CommandInfo("Launch Instances","Instances",typeof(RunInstanceCommand)),
            new CommandInfo("Monitor Instance","Instances",typeof(MonitorInstanceCommand)),
            new CommandInfo("Reboot Instance","Instances",typeof(RebootInstanceCommand)),
            new CommandInfo("Remove Security Group","Instances",typeof(RemoveSecurityGroupCommand)),
            new CommandInfo("Reset Source/Dest. Check","Instances",typeof(ResetInstanceAttributeCommand)),
            new CommandInfo("Start Instance","Instances",typeof(StartInstanceCommand)),
            new CommandInfo("Stop Instance","Instances",typeof(StopInstanceCommand)),
            new CommandInfo("Terminate Instance","Instances",typeof(TerminateInstanceCommand)),
            new CommandInfo("Unmonitor Instance","Instances",typeof(UnmonitorInstanceAction)),
            new CommandInfo("Create Internet Gateway","Internet Gateways",typeof(CreateInternetGatewayCommand)),
            new CommandInfo("Attach Internet Gateway","Internet Gateways",typeof(AttachInternetGatewayCommand)),
            new CommandInfo("Delete Internet Gateway","Internet Gateways",typeof(DeleteInternetGatewayCommand)),
            new CommandInfo("Describe Internet Gateways","Internet Gateways",typeof(DescribeInternetGatewaysCommand)),
            new CommandInfo("Detach Internet Gateway","Internet Gateways",typeof(DetachInternetGatewayCommand)),
            new CommandInfo("Create Key Pair","Key Pairs",typeof(CreateKeyPairCommand)),
            new CommandInfo("Delete Key Pair","Key Pairs",typeof(DeleteKeyPairCommand)),
            new CommandInfo("Describe Keys Pairs","Key Pairs",typeof(DescribeKeyPairsCommand)),
            new CommandInfo("Import Key Pair","Key Pairs",typeof(ImportKeyPairCommand)),
            new CommandInfo("Create Placement Group","Placement Groups",typeof(CreatePlacementGroupCommand)),
            new CommandInfo("Delete Placement Group","Placement Groups",typeof(DeletePlacementGroupCommand)),
            new CommandInfo("Describe Placement Groups","Placement Groups",typeof(DescribePlacementGroupsCommand)),
            new CommandInfo("Associate Route Table","Route Tables",typeof(AssociateRouteTableCommand)),
            new CommandInfo("Create Route","Route Tables",typeof(CreateRouteCommand)),
            new CommandInfo("Create Route Table","Route Tables",typeof(CreateRouteTableCommand)),
            new CommandInfo("Delete Route","Route Tables",typeof(DeleteRouteCommand)),
            new CommandInfo("Delete Route Table","Route Tables",typeof(DeleteRouteTableCommand)),
            new CommandInfo("Describe Route Tables","Route Tables",typeof(DescribeRouteTablesCommand)),
            new CommandInfo("Describe Routes","Route Tables",typeof(DescribeRoutesCommand)),
            new CommandInfo("Disassociate Route Table","Route Tables",typeof(DisassociateRouteTableCommand)),
            new CommandInfo("Disable VGW Route Propagation","Route Tables",typeof(DisableVgwRoutePropagationCommand)),
            new CommandInfo("Enable VGW Route Propagation","Route Tables",typeof(EnableVgwRoutePropagationCommand)),
            new CommandInfo("Replace Route","Route Tables",typeof(ReplaceRouteCommand)),
            new CommandInfo("Replace Route Table Association","Route Tables",typeof(ReplaceRouteTableAssociationCommand)),
            new CommandInfo("Create Security Group","Security Groups",typeof(CreateSecurityGroupCommand)),
            new CommandInfo("Authorize Security Group Egress","Security Groups",typeof(AuthorizeSecurityGroupEgressCommand)),
            new CommandInfo("Authorize Security Group Ingress","Security Groups",typeof(AuthorizeSecurityGroupIngressCommand)),
            new CommandInfo("Delete Security Group","Security Groups",typeof(DeleteSecurityGroupCommand)),
            new CommandInfo("Describe Security Groups","Security Groups",typeof(DescribeSecurityGroupsCommand)),
            new CommandInfo("Revoke Security Group Egress","Security Groups",typeof(RevokeSecurityGroupEgressCommand)),
            new CommandInfo("Revoke Security Group Ingress","Security Groups",typeof(RevokeSecurityGroupIngressCommand)),
            new CommandInfo("Describe Availability Zones", "Regions and Availability Zones", typeof(DescribeAvailabilityZonesCommand)),
            new CommandInfo("Describe Regions", "Regions and Availability Zones", typeof(DescribeRegionsCommand)),
            new CommandInfo("Create Subnet","Subnets",typeof(CreateSubnetCommand)),
            new CommandInfo("Delete Subnet","Subnets",typeof(DeleteSubnetCommand)),
            new CommandInfo("Describe Subnets","Subnets",typeof(DescribeSubnetsCommand)),
            new CommandInfo("Create Tag","Tags",typeof(CreateTagCommand)),
            new CommandInfo("Delete Tag","Tags",typeof(DeleteTagCommand)),
            new CommandInfo("Describe Tags","Tags",typeof(DescribeTagsCommand)),
            new CommandInfo("Create VPC","VPCs",typeof(CreateVpcCommand)),
            new CommandInfo("Delete VPC","VPCs",typeof(DeleteVpcCommand)),
            new CommandInfo("Describe VPCs","VPCs",typeof(DescribeVpcsCommand)),
            new CommandInfo("Change DNS Settings","VPCs",typeof(ModifyVpcAttributeCommand)),
            new CommandInfo("Create VPN Connection","VPN Connections",typeof(CreateVpnConnectionCommand)),
            new CommandInfo("Create VPN Connection Route","VPN Connections",typeof(CreateVpnConnectionRouteCommand)),
            new CommandInfo("Delete VPN Connection","VPN Connections",typeof(DeleteVpnConnectionCommand)),
            new CommandInfo("Describe VPN Connections","VPN Connections",typeof(DescribeVpnConnectionsCommand)),
            new CommandInfo("Attach VPN Gateway","Virtual Private Gateways",typeof(AttachVpnGatewayCommand)),
            new CommandInfo("Create VPN Gateway","Virtual Private Gateways",typeof(CreateVpnGatewayCommand)),
            new CommandInfo("Delete VPN Gateway","Virtual Private Gateways",typeof(DeleteVpnGatewayCommand)),
            new CommandInfo("Describe VPN Gateways","Virtual Private Gateways",typeof(DescribeVpnGatewaysCommand)),
            new CommandInfo("Detach VPN Gateway","Virtual Private Gateways",typeof(DetachVpnGatewayCommand))
        };

        /// <summary>
        /// Each read runs the LINQ query again, because the query is deferred rather than cached.
        /// </summary>
        public IEnumerable<string> AllCategories
        {
            get
            {
                // Distinct drops repeated categories, and OrderBy then sorts them with the default
                // culture-aware string comparison. For the catalogue as listed, this yields 21
                // categories.
                return _amazonCommands.Select(x => x.Category).Distinct().OrderBy(x=>x);
            }
        }

        /// <summary>
        /// Returns the action names of one category in sorted order. An unknown or null category
        /// matches no entry, so it gives an empty sequence rather than an error. The names come
        /// back exactly as stored, so passing one back to CreateCommand with the same category
        /// finds its entry.
        /// </summary>
        public IEnumerable<string> GetActions(string categoryName)
        {
            // The filter runs before Select, so only names from matching entries appear. For
            // example, "Tags" yields "Create Tag", "Delete Tag", "Describe Tags", and "Delete"
            // sorts before "Describe" because 'l' comes before 's'.
            return _amazonCommands.Where(x => x.Category == categoryName).Select(x=>x.Name).OrderBy(x=>x);
        }

        /// <summary>
        /// Looks up an action by its category and name, so that a name listed in several
        /// categories, such as "Change Description" or "Add Security Group", creates the command of
        /// the chosen category.
        /// </summary>
        public CommandBase CreateCommand(string categoryName, string actionName)
        {
            // FirstOrDefault returns the first entry in list order whose category and name both
            // match, or null if none does. For example, "Network Interfaces" with "Change
            // Description" picks ChangeNetworkInterfaceDescriptionCommand, not the AMIs entry of
            // the same name.
            var info = _amazonCommands.FirstOrDefault (x => x.Category == categoryName && x.Name == actionName);

            // When no entry matches, the exception from ExceptionFactory is built from the action
            // name alone, not from the category.
            if (info == null)
            {
                throw ExceptionFactory.AmazonActionNotFoundException(actionName);
            }

            // Each call gets its own new command object. Activator.CreateInstance needs a public
            // parameterless constructor on the stored type, and the cast throws
            // InvalidCastException if that type doesn't derive from CommandBase.
            return (CommandBase)Activator.CreateInstance(info.CommandType);
        }

        #region Nested Types

        /// <summary>
        /// Private entry type that holds one catalogue row. Its constructor takes name, category
        /// and type in the same order as the list initializer above.
        /// </summary>
        class CommandInfo
        {
            public CommandInfo(string name, string category, Type actionType)
            {
                Name = name;
                Category = category;
                CommandType = actionType;
            }

            public string Category { get; private set; }

            public string Name { get; private set; }

            public Type CommandType { get; set; }
        }

        #endregion
    }
}
