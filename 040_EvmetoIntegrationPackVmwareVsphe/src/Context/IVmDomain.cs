using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    /// <summary>
    /// Interface for Vsphere VM domain.
    /// </summary>
    public interface IVmDomain
    {
        /// <summary>
        /// Method to create VM.
        /// </summary>
        /// <param name="createVmInfo">Create VM info instance.</param>
        /// <returns>Output string from Vsphere service layer.</returns>
        string CreateVm(CreateVmInfo createVmInfo);

        /// <summary>
        /// Method to create VM from template.
        /// </summary>
        /// <param name="createVmInfo">Create VM Info instance.</param>
        /// <returns>Output string from Vsphere service layer.</returns>
        string CreateVm(CreateVmFromTemplateInfo createVmInfo);

        /// <summary>
        /// Method to delete VM.
        /// </summary>
        /// <param name="vmMor">VM MOR.</param>
        /// <param name="deleteType">Delete type.</param>
        void DeleteVm(string vmMor, string deleteType);

        /// <summary>
        /// Method to start VM.
        /// </summary>
        /// <param name="vmMor">VM MOR.</param>
        /// <param name="datacenter">Datacenter.</param>
        /// <param name="options"> StartVmOptions instance.</param>
        /// <param name="waitForState">For Option.</param>
        /// <param name="waitTimeoutSeconds">Wait timeout in seconds.</param>
        void StartVm(string vmMor, string datacenter, StartVmOptions options, string waitForState, int waitTimeoutSeconds);

        /// <summary>
        /// Method to stop VM.
        /// </summary>
        /// <param name="vmMor">VM MOR.</param>
        /// <param name="shutdownGuestOs">Shutdown guest os.</param>
        /// <param name="waitVmPoweredOff">Wait VM powered off.</param>
        /// <param name="waitTimeoutSeconds">Wait timeout in seconds.</param>
        void StopVm(string vmMor, bool shutdownGuestOs, bool waitVmPoweredOff, int waitTimeoutSeconds);

        /// <summary>
        /// Method to suspend VM.
        /// </summary>
        /// <param name="vmMor">VM MOR.</param>
        void SuspendVm(string vmMor);

        /// <summary>
        /// Method to restart VM.
        /// </summary>
        /// <param name="vmMor">VM MOR.</param>
        /// <param name="rebootGuestOs">Reboot guest os.</param>
        /// <param name="waitForState">For state.</param>
        /// <param name="waitTimeoutSeconds">Wait timeout in seconds.</param>
        void RestartVm(string vmMor, bool rebootGuestOs, string waitForState, int waitTimeoutSeconds);

        /// <summary>
        /// Method to update VM Cd Dvd drive.
        /// </summary>
        /// <param name="updateVmInfo">UpdateVm info instance.</param>
        void UpdateVmCdDvdDrive(UpdateVmInfo updateVmInfo);

        /// <summary>
        /// Method to update VM CPU.
        /// </summary>
        /// <param name="updateVmInfo">UpdateVm info instance.</param>
        void UpdateVmCpu(UpdateVmInfo updateVmInfo);

        /// <summary>
        /// Method to update VM disk drive.
        /// </summary>
        /// <param name="updateVmInfo">UpdateVm info instance.</param>
        void UpdateVmDiskDrive(UpdateVmInfo updateVmInfo);

        /// <summary>
        /// Method to update VM memory.
        /// </summary>
        /// <param name="updateVmInfo">UpdateVm info instance.</param>
        void UpdateVmMemory(UpdateVmInfo updateVmInfo);

        /// <summary>
        /// Method to update VM NIC.
        /// </summary>
        /// <param name="updateVmInfo">UpdateVm info instance.</param>
        void UpdateVmNic(UpdateVmInfo updateVmInfo);

        /// <summary>
        /// Method to update VM properties.
        /// </summary>
        /// <param name="updateVmInfo">UpdateVm info instance.</param>
        void UpdateVmProperties(UpdateVmInfo updateVmInfo);

        /// <summary>
        /// Method to add VM device.
        /// </summary>
        /// <param name="addVmDeviceInfo">AddVmDevice info instance.</param>
        void AddVmDevice(AddVmDeviceInfo addVmDeviceInfo);

        /// <summary>
        /// Method to move VM.
        /// </summary>
        /// <param name="moveVmInfo">MoveVm info instance.</param>
        void MoveVm(MoveVmInfo moveVmInfo);
    }
}
