/*
 * Removes a machine either from its machine catalog or from a desktop group, as chosen by the
 * Remove Machine From property. ResolveInputs always resolves the machine by name, and resolves
 * the group UID only for the exact value Desktop (Delivery) Group. ExecuteCommand removes from the
 * catalog for the exact value Machine Catalog and from the group for any other value. It then
 * publishes the machine name and, on the group path, the machine UID.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers.Resolvers;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    public class RemoveMachineCmdHandler : CmdHandlerBase
    {
        public RemoveMachineCmdHandler(IPsGateway psGateway, IActivityLogger logger) : base(psGateway, logger)
        {
        }

        protected int MachineUid { get; private set; }
        protected string MachineName { get; private set; }
        protected int DesktopGroupUid { get; private set; }

        public override void Validate(ActivityCommand command)
        {
            base.Validate(command);
            ValidateRequiredProperty(command, "Machine Name");
        }

        public override void ResolveInputs(ActivityCommand command)
        {
            base.ResolveInputs(command);

            ResolveMachine(command);

            // The comparison is exact and case sensitive. A value that matches neither string
            // leaves DesktopGroupUid at 0, yet ExecuteCommand still sends it down the group path.
            if (command.GetPropertyValue<string>("Remove Machine From") == "Desktop (Delivery) Group")
                ResolveDesktopGroup(command);
        }

        private void ResolveMachine(ActivityCommand command)
        {
            var machineName = command.GetPropertyValue<string>("Machine Name");
            ResolveMachine(machineName);
        }

        protected void ResolveMachine(string machineName)
        {
            var machineResolver = new MachineResolver(XenDesktop);
            machineResolver.ResolveMachine(string.Empty, machineName);

            MachineUid = machineResolver.MachineUid;
            MachineName = machineResolver.MachineName;
        }

        protected void ResolveDesktopGroup(ActivityCommand command)
        {
            // The group UID is read as a string and passed with an empty name, so only the UID is
            // supplied to the resolver.
            var groupUid = command.GetPropertyValue<string>("Desktop Group UID");
            ResolveDesktopGroup(groupUid);
        }

        private void ResolveDesktopGroup(string groupUid)
        {
            var groupResolver = new DesktopGroupResolver(XenDesktop);
            groupResolver.ResolveDesktopGroup(groupUid, string.Empty);

            DesktopGroupUid = groupResolver.GroupUid;
        }

        public override IPsObjectPublisher ExecuteCommand(ActivityCommand command)
        {
            if (command.GetPropertyValue<string>("Remove Machine From") == "Machine Catalog")
            {
                XenDesktop.RemoveMachineFromCatalog(MachineName);
                // The single-argument publisher sets the UID to 0, so a catalog removal publishes
                // only Machine Name.
                return new RemovedMachineInfoPublisher(MachineName);
            }

            XenDesktop.RemoveMachineFromGroup(MachineName, DesktopGroupUid);
            return new RemovedMachineInfoPublisher(MachineUid, MachineName);
        }
    }
}
