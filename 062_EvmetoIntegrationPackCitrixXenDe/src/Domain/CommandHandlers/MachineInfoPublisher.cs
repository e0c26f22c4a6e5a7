/*
 * Publishes a machine's UID and name as the two activity outputs "Machine UID" and "Machine Name".
 * The values come either from a PSObject returned by a cmdlet, read from its Uid and MachineName
 * properties, or directly from a UID and name that were already resolved. Either way, Publish
 * sends the stored pair as it is.
 */
using System.Management.Automation;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    public class MachineInfoPublisher : IPsObjectPublisher
    {
        private readonly int _machineUid;
        private readonly string _machineName;

        public MachineInfoPublisher(PSObject machine)
        {
            _machineUid = machine.GetProperty<int>(@"Uid");
            _machineName = machine.GetProperty<string>(@"MachineName");
        }

        public MachineInfoPublisher(int machineUid, string machineName)
        {
            _machineUid = machineUid;
            _machineName = machineName;
        }

        public void Publish(IActivityResponse response)
        {
            response.Publish("Machine UID", _machineUid);
            response.Publish("Machine Name", _machineName);
        }
    }
}
