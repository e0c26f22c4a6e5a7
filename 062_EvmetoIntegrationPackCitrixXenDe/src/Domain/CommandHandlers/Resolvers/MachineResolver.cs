/*
 * Finds one machine by UID or name via the XenDesktop core and keeps its UID and machine name for
 * the caller to read after ResolveMachine.
 */
using System.Management.Automation;

using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers.Resolvers
{
    public class MachineResolver : Resolver
    {
        public int MachineUid { get; private set; }
        public string MachineName { get; private set; }

        public MachineResolver(Core.XenDesktop xenDesktop) : base(xenDesktop)
        {
        }

        public void ResolveMachine(string machineUid, string machineName)
        {
            PSObject machine = null;

            // A non-empty UID takes priority over the name. With both empty, machine stays null
            // and MachineNotFoundException is raised.
            if (!string.IsNullOrEmpty(machineUid))
                machine = XenDesktop.GetMachineByUid(machineUid);
            else if (!string.IsNullOrEmpty(machineName))
                machine = XenDesktop.GetMachineByName(machineName);

            if (machine == null)
                throw ExceptionFactory.MachineNotFoundException(machineUid, machineName);

            MachineUid = machine.GetProperty<int>("Uid");
            // The name comes from the MachineName property, not Name as in the other resolvers.
            MachineName = machine.GetProperty<string>("MachineName");
        }

    }
}
