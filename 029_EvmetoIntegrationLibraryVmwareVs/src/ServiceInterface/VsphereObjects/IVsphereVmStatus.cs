/*
 * Reports a virtual machine's power, guest operating system and tools running state as three
 * read-only strings.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    public interface IVsphereVmStatus
    {
        string VmPowerState { get; }
        string VmGuestOsState { get; }
        string VmToolsRunningStatus { get; }
    }
}
