/*
 * Carries out VM operations on the vSphere service exposed through the base class. Each public
 * method checks its required inputs first and turns MOR strings into references with MoRef. It
 * then calls the service's Folder, Vm or Datacenter parts. Where asked to, it polls through
 * VmWaiter and throws a timeout from ExceptionFactory when the wait runs out. A restart that must
 * be waited for is done as a stop or guest shutdown, then a wait for power-off, then a start, then
 * a wait for the requested state.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    public class VmDomain : DomainBase, IVmDomain
    {
        public VmDomain(IVsphereService service) : base(service)
        {
        }
        /// <summary>
        /// Returns the text form of the reference that the folder's CreateVm call gives back.
        /// </summary>
        public string CreateVm(CreateVmInfo createVmInfo)
        {
            ValidateCreateVm(createVmInfo);

            return Service.Folder.CreateVm(createVmInfo).ToString();
        }

        public string CreateVm(CreateVmFromTemplateInfo createVmInfo)
        {
            ValidateCreateVmFromTemplate(createVmInfo);

            return Service.Vm.CreateVmFromTemplate(createVmInfo).ToString();
        }

        /// <summary>
        /// The relocation runs first; if it throws, the folder move is not attempted.
        /// </summary>
        public void MoveVm(MoveVmInfo moveVmInfo)
        {
            Service.Vm.RelocateVm(moveVmInfo);
            Service.Folder.MoveVmIntoFolder(moveVmInfo);
        }

        /// <summary>
        /// NicInfo and DiskDriveInfo are read without a null check, so both must be set. Counts,
        /// memory and disk size must each be at least 1.
        /// </summary>
        private void ValidateCreateVm(CreateVmInfo createVmInfo)
        {
            ValidateRequiredInput("VM Name", createVmInfo.VmName);
            ValidateRequiredInput("Folder (MOR)", createVmInfo.FolderMor);
            ValidateRequiredInput("Resource Pool (MOR)", createVmInfo.ResPoolMor);
            ValidateRequiredInput("Datastore (MOR)", createVmInfo.DatastoreMor);
            ValidateRequiredInput("Guest OS ID", createVmInfo.GuestOsId);
            ValidateRequiredInput("Network (MOR)", createVmInfo.NicInfo.NetworkMor);
            ValidateRequiredInput("NIC Type", createVmInfo.NicInfo.NicType);
            ValidateRequiredInput("Disk Provisioning", createVmInfo.DiskDriveInfo.DiskProvisioning);
            ValidateMinValue("Total Number of Cores", createVmInfo.TotalNumberOfCores, 1);
            ValidateMinValue("Number of Cores Per Socket", createVmInfo.NumberofCoresPerSocket, 1);
            ValidateMinValue("Memory (MB)", createVmInfo.MemoryMb, 1);
            ValidateMinValue("Disk Size (MB)", createVmInfo.DiskDriveInfo.DiskSizeMb, 1L);
        }

        private void ValidateCreateVmFromTemplate(CreateVmFromTemplateInfo createVmInfo)
        {
            ValidateRequiredInput("VM Template (MOR)", createVmInfo.TemplateMor);
            ValidateRequiredInput("VM Name", createVmInfo.VmName);
            ValidateRequiredInput("Folder (MOR)", createVmInfo.FolderMor);
            ValidateRequiredInput("Resource Pool (MOR)", createVmInfo.ResPoolMor);
            ValidateRequiredInput("Datastore (MOR)", createVmInfo.DatastoreMor);
        }

        public void DeleteVm(string vmMor, string deleteType)
        {
            ValidateRequiredInput("VM (MOR)", vmMor);
            ValidateRequiredInput("Delete Type", deleteType);

            // The delete type must match one of these strings exactly, including case; any other
            // text raises InvalidDeleteType.
            switch(deleteType)
            {
                case "Remove from Inventory":
                    Service.Vm.UnregisterVm(MoRef.VmRef(vmMor));
                    break;
                case "Delete from Disk":
                    Service.Vm.DestroyVm(MoRef.VmRef(vmMor));
                    break;
                default:
                    throw ExceptionFactory.InvalidDeleteType(deleteType);
            }
        }

        /// <summary>
        /// The datacenter argument is not validated and is passed to MoRef as given. The VM's
        /// existence is checked before the start request.
        /// </summary>
        public void StartVm(string vmMor, string datacenter, StartVmOptions options, string waitForState, int waitTimeoutSeconds)
        {
            ValidateRequiredInput("VM (MOR)", vmMor);
            ValidateRequiredInput("Wait For", waitForState);
            ValidateRequiredInput("StartVmOptions", options);

            var vmRef = MoRef.VmRef(vmMor);
            var datacenterRef = MoRef.DatacenterRef(datacenter);

            Service.Vm.VerifyVmExists(vmRef);
            Service.Datacenter.StartVm(vmRef, datacenterRef, options);

            // Returns right after the start request, without polling.
            if (waitForState == "Do Not Wait")
                return;

            var result = VmWaiter.WaitForVm(vmMor, waitForState, waitTimeoutSeconds, Service);

            if (result.TimedOut)
                throw ExceptionFactory.OperationTimedOut("Start VM");
        }

        /// <summary>
        /// shutdownGuestOs chooses between a guest OS shutdown and a hard stop; the optional wait
        /// is always for the powered-off state.
        /// </summary>
        public void StopVm(string vmMor, bool shutdownGuestOs, bool waitVmPoweredOff, int waitTimeoutSeconds)
        {
            ValidateRequiredInput("VM (MOR)", vmMor);

            if (shutdownGuestOs)
                Service.Vm.ShutdownGuestOs(MoRef.VmRef(vmMor));
            else
                Service.Vm.StopVm(MoRef.VmRef(vmMor), false);

            if (!waitVmPoweredOff)
                return;

            var result = VmWaiter.WaitForVm(vmMor, "poweredOff", waitTimeoutSeconds, Service);

            if (result.TimedOut)
                throw ExceptionFactory.OperationTimedOut("Stop VM");
        }

        public void SuspendVm(string vmMor)
        {
            ValidateRequiredInput("VM (MOR)", vmMor);
            Service.Vm.SuspendVm(MoRef.VmRef(vmMor));
        }

        /// <summary>
        /// With "Do Not Wait", one call (guest reboot or reset) does the whole restart. Otherwise
        /// the VM is brought down and the private StartVm waits, restarts it and waits again.
        /// Trace: with rebootGuestOs true and a state of "X", the code shuts down the guest OS and
        /// then calls StartVm(vmMor, "X", timeout).
        /// </summary>
        public void RestartVm(string vmMor, bool rebootGuestOs, string waitForState, int waitTimeoutSeconds)
        {
            ValidateRequiredInput("VM (MOR)", vmMor);
            ValidateRequiredInput("Wait For", waitForState);

            if (rebootGuestOs)
            {
                if (waitForState == "Do Not Wait")
                {
                    Service.Vm.RebootGuestOs(MoRef.VmRef(vmMor));
                    return;
                }

                Service.Vm.ShutdownGuestOs(MoRef.VmRef(vmMor));
            }
            else
            {
                if (waitForState == "Do Not Wait")
                {
                    Service.Vm.ResetVm(MoRef.VmRef(vmMor), false);
                    return;
                }

                Service.Vm.StopVm(MoRef.VmRef(vmMor), false);
            }

            StartVm(vmMor, waitForState, waitTimeoutSeconds);
        }

        /// <summary>
        /// Each of the two waits gets the full timeout, so the whole call can wait up to twice
        /// waitTimeoutSeconds. The datacenter is looked up from the VM, and the start is made with
        /// null options.
        /// </summary>
        private void StartVm(string vmMor, string state, int waitTimeoutSeconds)
        {
            var buildState = "VM Powered Off"; 
            var result = VmWaiter.WaitForVm(vmMor, buildState, waitTimeoutSeconds, Service);

            if (result.TimedOut)
                throw ExceptionFactory.OperationTimedOut("Restart VM");

            var datacenter = Service.Vm.GetVmDatacenter(MoRef.VmRef(vmMor));
            Service.Datacenter.StartVm(MoRef.VmRef(vmMor), datacenter, null);

            if (VmWaiter.WaitForVm(vmMor, state, waitTimeoutSeconds, Service).TimedOut)
                throw ExceptionFactory.OperationTimedOut("Restart VM");
        }

        public void UpdateVmCdDvdDrive(UpdateVmInfo updateVmInfo)
        {
            ValidateUpdateCdDvdDrive(updateVmInfo);
            Service.Vm.UpdateVm(updateVmInfo);
        }

        /// <summary>
        /// CdDvdDriveInfo is read without a null check. A path is required only for the drive type
        /// that needs it: an ISO path for a datastore ISO file and a device path for a host device.
        /// </summary>
        private void ValidateUpdateCdDvdDrive(UpdateVmInfo updateInfo)
        {
            ValidateRequiredInput("UpdateVmInfo", updateInfo);
            ValidateRequiredInput("VM (MOR)", updateInfo.VmMor);
            ValidateRequiredInput("CD/DVD Drive Type", updateInfo.CdDvdDriveInfo.DriveType);

            if (updateInfo.CdDvdDriveInfo.DriveType == "Datastore ISO File")
                ValidateRequiredInput("CD/DVD Drive ISO File Path", updateInfo.CdDvdDriveInfo.IsoFilePath);

            if (updateInfo.CdDvdDriveInfo.DriveType == "Host Device")
                ValidateRequiredInput("CD/DVD Drive Host Device Path", updateInfo.CdDvdDriveInfo.HostDevicePath);
        }

        /// <summary>
        /// Shared by the five Update* methods below; it checks only that the info object and the VM
        /// reference are present before the update.
        /// </summary>
        private void UpdateVm(UpdateVmInfo updateVmInfo)
        {
            ValidateRequiredInput("UpdateVmInfo", updateVmInfo);
            ValidateRequiredInput("VM (MOR)", updateVmInfo.VmMor);

            Service.Vm.UpdateVm(updateVmInfo);
        }

        public void UpdateVmCpu(UpdateVmInfo updateVmInfo) => UpdateVm(updateVmInfo);
        public void UpdateVmDiskDrive(UpdateVmInfo updateVmInfo) => UpdateVm(updateVmInfo);
        public void UpdateVmMemory(UpdateVmInfo updateVmInfo) => UpdateVm(updateVmInfo);
        public void UpdateVmNic(UpdateVmInfo updateVmInfo) => UpdateVm(updateVmInfo);
        public void UpdateVmProperties(UpdateVmInfo updateVmInfo) => UpdateVm(updateVmInfo);

        /// <summary>
        /// Only the info object and the VM reference are checked before the device is added.
        /// </summary>
        public void AddVmDevice(AddVmDeviceInfo addVmDeviceInfo)
        {
            ValidateRequiredInput("AddVmDeviceInfo", addVmDeviceInfo);
            ValidateRequiredInput("VM (MOR)", addVmDeviceInfo.VmMor);

            Service.Vm.AddVmDevice(addVmDeviceInfo);
        }
    }
}
