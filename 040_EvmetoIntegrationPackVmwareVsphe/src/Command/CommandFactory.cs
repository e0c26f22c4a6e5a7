/*
 * Maps an activity name, plus an optional option, to a freshly built command object that the
 * activity runtime then uses. Two tables hold the constructors: CommandHandlers for ordinary
 * vSphere activities and CommandHandlersPowerCli for script activities. Both public entry points
 * build the same kind of text key with CommandName, look it up through the private CreateCommand,
 * and cast the result to the interface their caller expects. An unknown key throws instead of
 * returning null. Each command's Name is set to the key it was found under.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli;
using Evmeto.Common.Extensions;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Factory to create Activity commands.
    /// </summary>
    public static class CommandFactory
    {
        /// <summary>
        /// Keys come from CommandName, so an optioned entry such as ("Get vSphere Object", "VM") is
        /// stored as "Get vSphere Object - VM". Lookups use the default string comparer, so they
        /// are case-sensitive. Adding a key that is already in the table makes this initializer
        /// throw when the class is first used, and then every call to the factory fails. Calling
        /// CommandName here is fine during static initialization because it reads no static field.
        /// </summary>
        private static readonly Dictionary<string, Func<string, object>> CommandHandlers
            = new Dictionary<string, Func<string, object>>
            {
                // Commands with no specific option
                {CommandName("Create VM"), cmdName => new CreateVmCmd {Name = cmdName}},
                {CommandName("Create VM From Template"), cmdName => new CreateVmFromTemplateCmd {Name = cmdName}},
                {CommandName("Delete VM"), cmdName => new DeleteVmCmd {Name = cmdName}},
                {CommandName("Set Custom Attribute"), cmdName => new SetCustomAttributeCmd {Name = cmdName}},
                {CommandName("Get Custom Attribute"), cmdName => new GetCustomAttributeCmd {Name = cmdName}},
                {CommandName("Start VM"), cmdName => new StartVmCmd {Name = cmdName}},
                {CommandName("Stop VM"), cmdName => new StopVmCmd {Name = cmdName}},
                {CommandName("Suspend VM"), cmdName => new SuspendVmCmd {Name = cmdName}},
                {CommandName("Restart VM"), cmdName => new RestartVmCmd {Name = cmdName}},
                {CommandName("Move VM"), cmdName => new MoveVmCmd {Name = cmdName}},

                // Object lists
                {CommandName("Get vSphere Object", "Folder"), cmdName => new GetFolderCmd {Name = cmdName}},
                {CommandName("Get vSphere Object", "VM"), cmdName => new GetVmCmd {Name = cmdName}},
                {CommandName("Get vSphere Object", "VM Device"), cmdName => new GetVmDeviceCmd {Name = cmdName}},
                {CommandName("Get vSphere Object", "VM Guest Info"), cmdName => new GetVmGuestInfoCmd {Name = cmdName}},
                {CommandName("Get vSphere Object", "VM Status"), cmdName => new GetVmStatusCmd {Name = cmdName}},
                {CommandName("Get vSphere Object", "Resource Pool"), cmdName => new GetResPoolCmd {Name = cmdName}},
                {CommandName("Get vSphere Object", "Datastore"), cmdName => new GetDatastoreCmd {Name = cmdName}},
                {CommandName("Get vSphere Object", "Host"), cmdName => new GetHostCmd {Name = cmdName}},
                {CommandName("Get vSphere Object", "Datacenter"), cmdName => new GetDatacenterCmd {Name = cmdName}},
                {CommandName("Get vSphere Object", "Network"), cmdName => new GetNetworkCmd {Name = cmdName}},
                {CommandName("Get vSphere Object", "Guest OS"), cmdName => new GetGuestOsCmd {Name = cmdName}},
                {CommandName("Get vSphere Object", "NIC Option"), cmdName => new GetNicOptionCmd {Name = cmdName}},
                {CommandName("Get vSphere Object", "Compute Resource"), cmdName => new GetComputeResCmd {Name = cmdName}},
                {CommandName("Get vSphere Object", "Cluster Compute Resource"),
                    cmdName => new GetClusterComputeResCmd {Name = cmdName}},

                // Modified VM Properties
                {CommandName("Update VM", "CD/DVD Drive"), cmdName => new UpdateVmCdDvdDriveCmd {Name = cmdName}},
                {CommandName("Update VM", "CPU"), cmdName => new UpdateVmCpuCmd {Name = cmdName}},
                {CommandName("Update VM", "Disk Drive"), cmdName => new UpdateVmDiskDriveCmd {Name = cmdName}},
                {CommandName("Update VM", "Memory"), cmdName => new UpdateVmMemoryCmd {Name = cmdName}},
                {CommandName("Update VM", "NIC"), cmdName => new UpdateVmNicCmd {Name = cmdName}},
                {CommandName("Update VM", "VM Properties"), cmdName => new UpdateVmPropertiesCmd{Name = cmdName}},

                // Add VM Device
                {CommandName("Add VM Device", "Disk Drive"), cmdName => new AddVmDiskDriveCmd {Name = cmdName}},
                {CommandName("Add VM Device", "NIC"), cmdName => new AddVmNicCmd {Name = cmdName}},
                {CommandName("Add VM Device", "CD/DVD Drive"), cmdName => new AddVmCdDriveCmd {Name = cmdName}}
            };

        /// <summary>
        /// Kept apart from CommandHandlers so a script activity can only be built through
        /// CreateCommandPowerCli, which casts to IActivityCmdPowerCli. Its keys use the same format
        /// and follow the same duplicate-key rule.
        /// </summary>
        private static readonly Dictionary<string, Func<string, object>> CommandHandlersPowerCli
            = new Dictionary<string, Func<string, object>>
            {
                // Commands with no specific option
                { CommandName("Run vSphere Script"), cmdName => new RunVsphereScriptCmd{Name = cmdName} },
                { CommandName("Run vROps Script"), cmdName => new RunVropsScriptCmd{Name = cmdName} }
            };

        /// <summary>
        /// Creates an Activity command, optionally with an option.
        /// </summary>
        /// <param name="activityName">Activity name.</param>
        /// <param name="option">Run Activity option.</param>
        /// <returns><see cref="IActivityCmd" />.</returns>
        public static IActivityCmd CreateCommand(string activityName, string option = null)
        {
            // Example: ("Update VM", "CPU") builds the key "Update VM - CPU" and returns an
            // UpdateVmCpuCmd. The cast requires every handler in CommandHandlers to build an
            // IActivityCmd; otherwise it throws InvalidCastException.
            return (IActivityCmd) CreateCommand(CommandName(activityName, option), CommandHandlers);
        }

        /// <summary>
        /// Creates an Activity command with an option.
        /// </summary>
        /// <param name="activityName">Activity name.</param>
        /// <param name="option">Run Activity option.</param>
        /// <returns><see cref="IActivityCmdPowerCli" />.</returns>
        public static IActivityCmdPowerCli CreateCommandPowerCli(string activityName, string option = null)
        {
            // Searches only the PowerCli table. A name that exists only in CommandHandlers, such
            // as "Create VM", fails here with the invalid-command exception.
            return (IActivityCmdPowerCli)CreateCommand(CommandName(activityName, option), CommandHandlersPowerCli);
        }

        /// <summary>
        /// Shared by both public methods. It either returns a new object from the matching handler
        /// or throws, and it never returns null.
        /// </summary>
        private static object CreateCommand(string cmdName, Dictionary<string, Func<string, object>> handlers)
        {
            Func<string, object> handler;

            if (handlers.TryGetValue(cmdName, out handler))
            {
                // The handler receives the lookup key itself, so the command's Name always matches
                // the key that selected it.
                return handler(cmdName);
            }

            // Reached whenever the key is not in the table, including when an option was given for
            // an activity registered without one.
            throw ExceptionFactory.InvalidCommand(cmdName);
        }

        /// <summary>
        /// Shared by both table initializers and every lookup, so all keys follow one format.
        /// Changing the separator here would have to keep the registered and looked-up keys
        /// identical.
        /// </summary>
        private static string CommandName(string activityName, string option = null)
        {
            // If IsNullOrEmpty reports no option, the key is just the activity name ("Delete VM").
            // Otherwise the key is the name, " - ", then the option ("Add VM Device - NIC").
            // Formatting uses the invariant culture so keys do not vary with the host locale.
            return option.IsNullOrEmpty()
                ? string.Format(CultureInfo.InvariantCulture, "{0}", activityName)
                : string.Format(CultureInfo.InvariantCulture, "{0} - {1}", activityName, option);
        }
    }
}
