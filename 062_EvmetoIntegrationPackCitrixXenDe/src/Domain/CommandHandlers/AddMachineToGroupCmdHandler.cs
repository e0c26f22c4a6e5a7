/*
 * Assigns an existing machine to a desktop group. Validate requires the machine name and the group
 * UID. ResolveInputs looks the machine up by name and the group by UID and keeps the results in
 * protected properties. ExecuteCommand passes the resolved machine name and group UID to
 * AddMachineToGroup, then publishes the resolved machine UID and name.
 */
using System;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers.Resolvers;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    public class AddMachineToGroupCmdHandler : CmdHandlerBase
    {
        public AddMachineToGroupCmdHandler(IPsGateway psGateway, IActivityLogger logger)
            : base(psGateway, logger)
        {
        }

        /// <summary>
        /// Holds the name as the resolver reports it, not the raw input; it is null until
        /// ResolveMachine has run.
        /// </summary>
        protected String MachineName { get; private set; }
        protected int MachineUid { get; private set; }
        protected int DesktopGroupUid { get; private set; }

        public override void Validate(ActivityCommand command)
        {
            base.Validate(command);
            ValidateRequiredProperty(command, "Machine Name");
            ValidateRequiredProperty(command, "Desktop Group UID");
        }

        public override void ResolveInputs(ActivityCommand command)
        {
            base.ResolveInputs(command);

            ResolveMachine(command);
            ResolveDesktopGroup(command);
        }

        private void ResolveMachine(ActivityCommand command)
        {
            var machineName = command.GetPropertyValue<string>("Machine Name");
            ResolveMachine(machineName);
        }

        /// <summary>
        /// Being protected, this lets a derived handler resolve a machine from a name it obtains
        /// another way; the first resolver argument is left empty and only the name is given.
        /// </summary>
        protected void ResolveMachine(string machineName)
        {
            var machineResolver = new MachineResolver(XenDesktop);
            machineResolver.ResolveMachine(string.Empty, machineName);

            MachineName = machineResolver.MachineName;
            MachineUid = machineResolver.MachineUid;
        }

        protected void ResolveDesktopGroup(ActivityCommand command)
        {
            var groupUid = command.GetPropertyValue<string>("Desktop Group UID");
            ResolveDesktopGroup(groupUid);
        }

        private void ResolveDesktopGroup(string groupUid)
        {
            var desktopGroupResolver = new DesktopGroupResolver(XenDesktop);
            // The group UID text goes first with an empty second argument; the numeric UID comes
            // back in GroupUid.
            desktopGroupResolver.ResolveDesktopGroup(groupUid, string.Empty);

            DesktopGroupUid = desktopGroupResolver.GroupUid;
        }

        public override IPsObjectPublisher ExecuteCommand(ActivityCommand command)
        {
            // Relies on ResolveInputs having run; before that, MachineName is null and
            // DesktopGroupUid is 0.
            XenDesktop.AddMachineToGroup(
                MachineName,
                DesktopGroupUid);

            return new MachineInfoPublisher(MachineUid, MachineName);
        }
    }
}
