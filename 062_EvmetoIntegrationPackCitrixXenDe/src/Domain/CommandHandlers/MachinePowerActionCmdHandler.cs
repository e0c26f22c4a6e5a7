/*
 * Turns a named machine on, restarts it or shuts it down. Validate requires a machine name, and
 * ResolveInputs looks the machine up through MachineResolver and keeps its UID and resolved name.
 * ExecuteCommand then turns the command name and the Force flag into a power action, sends it for
 * the resolved name and publishes the UID and name. ResolveInputs must run before ExecuteCommand,
 * or the name sent is null and the UID is 0.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers.Resolvers;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    public class MachinePowerActionCmdHandler : CmdHandlerBase
    {
        public MachinePowerActionCmdHandler(IPsGateway psGateway, IActivityLogger logger) : base(psGateway, logger)
        {
        }

        private int MachineUid { get; set; }
        private string MachineName { get; set; }

        public override void Validate(ActivityCommand command)
        {
            base.Validate(command);
            ValidateRequiredProperty(command, "Machine Name");
        }

        public override void ResolveInputs(ActivityCommand command)
        {
            base.ResolveInputs(command);

            ResolveMachine(command);
        }

        protected void ResolveMachine(ActivityCommand command)
        {
            var machineName = command.GetPropertyValue<string>("Machine Name");

            var machineResolver = new MachineResolver(XenDesktop);
            // Only the name is supplied; the first argument is left empty. The stored name comes
            // from the resolver, not straight from the input.
            machineResolver.ResolveMachine(string.Empty, machineName);

            MachineUid = machineResolver.MachineUid;
            MachineName = machineResolver.MachineName;
        }

        public override IPsObjectPublisher ExecuteCommand(ActivityCommand command)
        {
            var action = GetAction(command);

            XenDesktop.ExecuteMachinePowerAction(MachineName, action);

            return new MachineInfoPublisher(MachineUid, MachineName);
        }

        /// <summary>
        /// Force is read for every command but only changes Restart and Shutdown. For example,
        /// Shutdown Machine with Force true gives TurnOff, and with Force false it gives Shutdown.
        /// Start Machine gives TurnOn either way.
        /// </summary>
        private static string GetAction(ActivityCommand command)
        {
            var force = command.GetPropertyValue<bool>("Force");

            switch (command.Name)
            {
                case "Start Machine":
                    return "TurnOn";
                case "Restart Machine":
                    return force ? "Reset" : "Restart";
                case "Shutdown Machine":
                    return force ? "TurnOff" : "Shutdown";
                // An unknown command name is only detected here, after ResolveInputs has already
                // resolved the machine.
                default:
                    throw ExceptionFactory.InvalidMachinePowerActionCommandName(command.Name);
            }
        }
    }
}
