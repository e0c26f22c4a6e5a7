/*
 * Offers one generic delete activity over many EC2 object kinds. The user picks an Object Type
 * from a fixed table, and the matching delete command is built and given the context for both
 * design and run. Design first shows only the type picker and, once a type is set, lets the
 * command add its own inputs. Execute looks the type up again and runs a new command instance.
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

    [Activity("Delete Object", ShowInputs = true, ShowFilters = false)]
    public class DeleteObjectActivity : ActivityBase
    {
        /// <summary>
        /// Maps each label shown in the picker to a factory, so every design or run gets its own
        /// command object. Keys are compared ordinally and case-sensitively, and a duplicate key in
        /// this initializer would throw while the type initializes, leaving the class unusable.
        /// </summary>
        private static readonly Dictionary<string, Func<CommandBase>> Commands = new Dictionary<string, Func<CommandBase>>
                                                                      {
                                                                          {
                                                                              "Customer Gateways", 
                                                                              () => new DeleteCustomerGatewayCommand()
                                                                          },
                                                                          { "DHCP Options", () => new DeleteDhcpOptionsCommand() },
                                                                          { "Snapshots", () => new DeleteSnapshotCommand() },
                                                                          { "Volumes", () => new DeleteVolumeCommand() },
                                                                          { "Network Interfaces", () => new DeleteNetworkInterfaceCommand() },
                                                                          { "Internet Gateways", () => new DeleteInternetGatewayCommand() },
                                                                          { "Keys Pairs", () => new DeleteKeyPairCommand() },
                                                                          { "Placement Groups", () => new DeletePlacementGroupCommand() },
                                                                          { "Route Tables", () => new DeleteRouteTableCommand() },
                                                                          { "Routes", () => new DeleteRouteCommand() },
                                                                          { "Security Groups", () => new DeleteSecurityGroupCommand() },
                                                                          { "Subnets", () => new DeleteSubnetCommand() },
                                                                          { "Tags", () => new DeleteTagCommand() },
                                                                          { "VPCs", () => new DeleteVpcCommand() },
                                                                          {
                                                                              "Virtual Private Gateways", 
                                                                              () => new DeleteVpnGatewayCommand()
                                                                          },
                                                                      };

        protected override void Design(IDesignContext designContext)
        {
            // The labels are sorted by the default string comparer, so they appear alphabetically
            // (Customer Gateways, DHCP Options, Internet Gateways, …) whatever their order in the
            // table.
            designContext.WithInput("Object Type").WithListBrowser(Commands.Keys.OrderBy(x => x)).WithRedesign();

            // Without a chosen type there is nothing more to design; going on would hand an empty
            // value to CreateCommand and throw.
            if (designContext.IsNullOrEmpty("Object Type"))
            {
                return;
            }

            CreateCommand(designContext["Object Type"].AsString()).Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            // There is no emptiness check here, so an unset type reaches CreateCommand and fails
            // the run.
            CreateCommand(executeContext["Object Type"].AsString()).Execute(executeContext);
        }

        private static CommandBase CreateCommand(string objectType)
        {
            Func<CommandBase> commandFunc;

            // Example: "Subnets" returns a new DeleteSubnetCommand, while "subnets" misses and
            // falls through to the error. A null key would make TryGetValue throw
            // ArgumentNullException instead.
            if (Commands.TryGetValue(objectType, out commandFunc))
            {
                return commandFunc();
            }

            throw ExceptionFactory.RunbookException("The value '{0}' is not a valid {1}.", objectType, "Object Type");
        }
    }
}
