/*
 * Publishes the name of a removed machine and, when known, its UID, using 0 to mean that no UID is
 * available.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    public class RemovedMachineInfoPublisher : IPsObjectPublisher
    {
        private readonly int _machineUid;
        private readonly string _machineName;

        public RemovedMachineInfoPublisher(int machineUid, string machineName)
        {
            _machineUid = machineUid;
            _machineName = machineName;
        }

        public RemovedMachineInfoPublisher(string machineName)
        {
            _machineUid = 0;
            _machineName = machineName;
        }

        public void Publish(IActivityResponse response)
        {
            // A resolved UID that is itself 0 is also left out, since it cannot be told apart from
            // the name-only constructor.
            if (_machineUid != 0)
                response.Publish("Machine UID", _machineUid);

            response.Publish("Machine Name", _machineName);
        }
    }
}
