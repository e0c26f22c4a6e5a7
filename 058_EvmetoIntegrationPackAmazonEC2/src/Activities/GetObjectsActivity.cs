/*
 * Offers one generic query activity over many EC2 object kinds. The Object Type input selects one
 * of a fixed set of describe commands, and that command supplies the remaining inputs and does the
 * work. Design shows only the type picker until a value exists, then delegates to a newly built
 * command. Execute looks the value up again and runs another fresh instance against the run
 * context. Unlike the single-purpose activities, this one sets ShowFilters to true.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Activities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Evmeto.IntegrationPack.Amazon.EC2.Common;
    using Evmeto.IntegrationPack.Amazon.EC2.Domain;
    using Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands;

    using Microsoft.SystemCenter.Orchestrator.Integration;

    [Activity("Get Objects", ShowInputs = true, ShowFilters = true)]
    public class GetObjectsActivity : ActivityBase
    {
        /// <summary>
        /// Table of 22 labels, each tied to a factory that creates a new describe command.
        /// Factories rather than stored instances keep design and run from sharing command objects.
        /// The dictionary is static and shared by every instance of the class, which is why it
        /// holds only factories. Lookups use the default ordinal, case-sensitive comparer, so a
        /// stored Object Type must match a key letter for letter. Adding a duplicate key here would
        /// make the static initializer throw and leave the class unusable.
        /// </summary>
        private static readonly Dictionary<string, Func<CommandBase>> Commands = new Dictionary<string, Func<CommandBase>>
                                                                      {
                                                                          {
                                                                              "AMIs", 
                                                                              () => new DescribeImagesCommand()
                                                                          },
                                                                          {
                                                                              "Bundle Tasks", 
                                                                              () => new DescribeBundleTasksCommand()
                                                                          },
                                                                          {
                                                                              "DHCP Options", 
                                                                              () => new DescribeDhcpOptionsCommand()
                                                                          },
                                                                          {
                                                                              "Customer Gateways", 
                                                                              () => new DescribeCustomerGatewaysCommand()
                                                                          },
                                                                          {
                                                                              "Snapshots", 
                                                                              () => new DescribeSnapshotsCommand()
                                                                          },
                                                                          {
                                                                              "Volumes", 
                                                                              () => new DescribeVolumesCommand()
                                                                          },
                                                                          {
                                                                              "Elastic IPs", 
                                                                              () => new DescribeAddressesCommand()
                                                                          },
                                                                          {
                                                                              "Network Interfaces", 
                                                                              () =>
                                                                              new DescribeNetworkInterfacesCommand()
                                                                          },
                                                                          {
                                                                              "Instances", 
                                                                              () => new DescribeInstancesCommand()
                                                                          },
                                                                          {
                                                                              "Internet Gateways", 
                                                                              () =>
                                                                              new DescribeInternetGatewaysCommand()
                                                                          },
                                                                          {
                                                                              "Key Pairs", 
                                                                              () => new DescribeKeyPairsCommand()
                                                                          },
                                                                          {
                                                                              "Placement Groups", 
                                                                              () => new DescribePlacementGroupsCommand()
                                                                          },
                                                                          {
                                                                              "Availability Zones", 
                                                                              () =>
                                                                              new DescribeAvailabilityZonesCommand()
                                                                          },
                                                                          {
                                                                              "Regions", 
                                                                              () => new DescribeRegionsCommand()
                                                                          },
                                                                          { "Routes", () => new DescribeRoutesCommand() },
                                                                          {
                                                                              "Route Tables", 
                                                                              () => new DescribeRouteTablesCommand()
                                                                          },
                                                                          {
                                                                              "Security Groups", 
                                                                              () => new DescribeSecurityGroupsCommand()
                                                                          },
                                                                          {
                                                                              "Subnets", 
                                                                              () => new DescribeSubnetsCommand()
                                                                          },
                                                                          {
                                                                              "Tags", 
                                                                              () => new DescribeTagsCommand()
                                                                          },
                                                                          {
                                                                              "VPCs", 
                                                                              () => new DescribeVpcsCommand()
                                                                          },
                                                                          {
                                                                              "VPN Connections", 
                                                                              () => new DescribeVpnConnectionsCommand()
                                                                          },
                                                                          {
                                                                              "Virtual Private Gateways", 
                                                                              () => new DescribeVpnGatewaysCommand()
                                                                          },
                                                                      };

        protected override void Design(IDesignContext designContext)
        {
            // The picker lists the keys through OrderBy with the default comparer, so authors see
            // them alphabetically (AMIs, Availability Zones, Bundle Tasks, Customer Gateways, …)
            // whatever the insertion order above. The input carries WithRedesign because every
            // input after it depends on the chosen type.
            designContext.WithInput("Object Type").WithListBrowser(Commands.Keys.OrderBy(x => x)).WithRedesign();

            // With no value yet, design stops after the picker. Continuing would hand an empty
            // string to CreateCommand, which finds no key and throws, so the designer call would
            // fail instead of showing the picker.
            if (designContext.IsNullOrEmpty("Object Type"))
            {
                return;
            }

            // Reads the current Object Type and lets the chosen command add its inputs to the same
            // context; for example, "Snapshots" yields a DescribeSnapshotsCommand.
            CreateCommand(designContext["Object Type"].AsString()).Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            // Builds a new command rather than reusing the design-time one, so nothing passes from
            // design to run except the values held in the request. There is no emptiness check, so
            // an unset type goes straight to CreateCommand and ends the run with its error.
            CreateCommand(executeContext["Object Type"].AsString()).Execute(executeContext);
        }

        /// <summary>
        /// Shared by Design and Execute, so both resolve a label the same way and report an unknown
        /// label with the same runbook error.
        /// </summary>
        private static CommandBase CreateCommand(string objectType)
        {
            Func<CommandBase> commandFunc;

            // Trace: "Key Pairs" finds its factory and returns a new DescribeKeyPairsCommand,
            // while "key pairs" differs in case, misses, and reaches the throw below. If
            // objectType were null, TryGetValue itself would throw ArgumentNullException before
            // any runbook message is built.
            if (Commands.TryGetValue(objectType, out commandFunc))
            {
                return commandFunc();
            }

            // The message template receives the rejected value and the input label, so an
            // unmatched value is reported as not a valid Object Type.
            throw ExceptionFactory.RunbookException("The value '{0}' is not a valid {1}.", objectType, "Object Type");
        }
    }
}
