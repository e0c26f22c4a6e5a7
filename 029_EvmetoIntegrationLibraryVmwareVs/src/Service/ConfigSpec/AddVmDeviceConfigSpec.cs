/*
 * Builds a vSphere reconfigure spec that adds a disk, a NIC and a CD/DVD drive to an existing VM,
 * each only when its part of the request is filled in. The implicit conversion calls
 * MakeConfigSpec. That method fills one device list in a fixed order: disk, then NIC, then CD/DVD.
 * Each Add method picks a device key with GetNextDeviceKey and writes it back into the matching
 * part of _info. Where needed, it also picks a controller and a free unit number from the VM's
 * current hardware. The factories then turn these choices into VirtualDeviceConfigSpec entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec.Factory;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec
{
	public class AddVmDeviceConfigSpec
	{
		private const int MinUnitNumber = 0;
		private const int MaxUnitNumberScsi = 15;
		private const int MaxUnitNumberIde = 1;
		private readonly AddVmDeviceInfo _info;
		private readonly VirtualMachine _vm;
		private readonly IVsphereService _vSphereSvc;
		/// <summary>
		/// Starts at 0 and only grows, so keys handed out within one spec never repeat.
		/// </summary>
		private int _nextDeviceKey;

		public AddVmDeviceConfigSpec(VirtualMachine vm, AddVmDeviceInfo info, IVsphereService vsphereSvc)
		{
			_vm = vm;
			_info = info;
			_vSphereSvc = vsphereSvc;
		}

		/// <summary>
		/// Each conversion runs MakeConfigSpec again, which queries the services again and draws
		/// further device keys.
		/// </summary>
		public static implicit operator VirtualMachineConfigSpec(AddVmDeviceConfigSpec configSpec)
		{
			return configSpec.MakeConfigSpec();
		}

		private VirtualMachineConfigSpec MakeConfigSpec()
		{
			var configSpec = new VirtualMachineConfigSpec();

			var deviceConfigSpec = new List<VirtualDeviceConfigSpec>();

			if (_info.DiskDriveInfo.DiskSizeMb > 0)
			{
				AddDiskDrive(deviceConfigSpec);
			}

			if (!_info.NicInfo.NetworkMor.IsNullOrEmpty())
			{
				AddNic(deviceConfigSpec);
			}

			if (!_info.CdDvdDriveInfo.DriveType.IsNullOrEmpty())
			{
				AddCdDvdDrive(deviceConfigSpec);
			}

			// DeviceChange is left unset when nothing was requested, so the spec then adds
			// nothing.
			if (deviceConfigSpec.Count > 0)
			{
				configSpec.DeviceChange = deviceConfigSpec.ToArray();
			}
			return configSpec;
		}

		private void AddCdDvdDrive(ICollection<VirtualDeviceConfigSpec> deviceConfigSpec)
		{
			// The key is stored in _info, so the factory and the caller both see the device key
			// that was chosen.
			_info.CdDvdDriveInfo.DeviceKey = GetNextDeviceKey();

			// Throws when no IDE controller has a free slot, before any backing lookup is made.
			var controller = GeIdeController();
			var unitNumber = GetNextUnitNumber(controller, MaxUnitNumberIde);

			var backings = _vSphereSvc.Vm.GetCdromBackingOptions(_vm.MoRef);
			var backing = CdDvdDriveConfigSpecFactory.CdDvdDriveBacking(backings, _info.CdDvdDriveInfo);

			var cdDvdSpec = DeviceConfigSpecFactory.CdDvdDriveSpecForCreate(_info.CdDvdDriveInfo, controller.Key, unitNumber, backing);
			deviceConfigSpec.Add(cdDvdSpec);
		}

		private void AddNic(ICollection<VirtualDeviceConfigSpec> deviceConfigSpec)
		{
			_info.NicInfo.DeviceKey = GetNextDeviceKey();

			// The NetworkMor string is classified: a standard network is attached by name, a
			// distributed port group by its port group key plus its switch UUID, and anything else
			// throws.
			if (MoRef.IsNetworkRef(_info.NicInfo.NetworkMor))
			{
				var mor = MoRef.NetworkRef(_info.NicInfo.NetworkMor);
				var networkName = _vSphereSvc.Network.GetNetworkName(mor);

				var nicSpec = DeviceConfigSpecFactory.NicSpecForCreate(_info.NicInfo, networkName);
				deviceConfigSpec.Add(nicSpec);
			}
			else if (MoRef.IsDvPortGroup(_info.NicInfo.NetworkMor))
			{
				var mor = MoRef.DvPortGroupRef(_info.NicInfo.NetworkMor);
				var dvPortGr = _vSphereSvc.Network.GetDvPortGroup(mor);
				var dvs = _vSphereSvc.Network.GetDvSwitch(MoRef.DvSwitchRef(dvPortGr.DvSwitchMor));

				var nicSpec = DeviceConfigSpecFactory.NicSpecForCreate(_info.NicInfo, dvPortGr.Key, dvs.Uuid);
				deviceConfigSpec.Add(nicSpec);
			}
			else
			{
				throw ExceptionFactory.InvalidMoRefForNicSpec(_info.NicInfo.NetworkMor);
			}
		}

		private string GetNetworkName()
		{
			var mor = MoRef.NetworkRef(_info.NicInfo.NetworkMor);
			return _vSphereSvc.Network.GetNetworkName(mor);
		}

		private void AddDiskDrive(ICollection<VirtualDeviceConfigSpec> deviceConfigSpec)
		{
			VirtualDeviceConfigSpec diskDriveSpec;
			var controller = GetScsiController();
			if (controller == null)
			{ // No Scsi controller found, add a new controller and add a disk to it.
				var controllerSpec = CreateScsiControllerSpec();
				diskDriveSpec = CreateDiskDriveSpec(controllerSpec.Device.Key, 0);
				deviceConfigSpec.Add(controllerSpec);
			}
			else
			{
				var unitNumber = GetNextUnitNumber(controller, MaxUnitNumberScsi);
				diskDriveSpec = CreateDiskDriveSpec(controller.Key, unitNumber);
			}
			deviceConfigSpec.Add(diskDriveSpec);
		}

		private VirtualDeviceConfigSpec CreateDiskDriveSpec(int controllerKey, int unitNumber)
		{
			_info.DiskDriveInfo.DeviceKey = GetNextDeviceKey();

			var vmdkFile = UniqueVmdkFile(unitNumber);
			return DeviceConfigSpecFactory.DiskDriveSpecForCreate(_info.DiskDriveInfo, controllerKey, unitNumber, vmdkFile);
		}

		/// <summary>
		/// Skips keys the VM already uses and then moves past the one it returns. For example, with
		/// existing keys {0, 1} and _nextDeviceKey 0, it returns 2 and sets _nextDeviceKey to 3.
		/// Only existing hardware is checked, so it is the counter that keeps keys in this spec
		/// apart from each other.
		/// </summary>
		private int GetNextDeviceKey()
		{
			var nextDeviceKey = _nextDeviceKey;
			var assignedDeviceKeys = GetAssignedDeviceKeys();
			while (assignedDeviceKeys.Contains(nextDeviceKey))
			{ // It is very unlikely that any given device key will already be assigned
				nextDeviceKey++;
			}
			_nextDeviceKey = nextDeviceKey + 1;

			return nextDeviceKey;
		}

		/// <summary>
		/// Names start from the unit number and count up until the name is not among the .vmdk
		/// files FindFiles returns for the VMX folder. For example, VM "web" on unit 0 with
		/// "web.vmdk" already present gets "web_1.vmdk". The result is prefixed with the VMX
		/// folder.
		/// </summary>
		private string UniqueVmdkFile(int unitNumber)
		{
			string vmdkFileName;
			var idx = unitNumber;
			var vmdkFiles = GetVmdkFiles();
			do
			{
				vmdkFileName = idx == 0
					? string.Format(CultureInfo.InvariantCulture, "{0}.vmdk", _vm.Name)
					: string.Format(CultureInfo.InvariantCulture, "{0}_{1}.vmdk", _vm.Name, idx);
				idx++;
			} while (vmdkFiles.Contains(vmdkFileName));

			return string.Format(CultureInfo.InvariantCulture, "{0}/{1}", VmxFolder, vmdkFileName);
		}

		private ICollection<string> GetVmdkFiles()
		{
			return _vSphereSvc.Datastore.FindFiles(VmxFolder, "*.vmdk");
		}

		private int GetNextUnitNumber(VirtualController controller, int maxUnitNumber)
		{
			// With no controller, nothing can be taken yet, so the lowest unit is used.
			if (controller == null) return MinUnitNumber;

			var assignedUnitNumbers = GetAssignedUnitNumbers(controller);

			// Returns the lowest free unit from 0 to maxUnitNumber inclusive: 0–15 for SCSI, except
			// the unit the SCSI controller itself holds, and 0–1 for IDE. It throws when all are taken.
			var scsiController = controller as VirtualSCSIController;
			for (var unitNumber = MinUnitNumber; unitNumber <= maxUnitNumber; unitNumber++)
			{
				if (assignedUnitNumbers.Contains(unitNumber)) continue;
				// A null ScsiCtlrUnitNumber is treated as unit 7.
				if (scsiController != null && (scsiController.ScsiCtlrUnitNumber ?? 7) == unitNumber) continue;

				return unitNumber;
			}

			throw new VsphereServiceException("No unit number available");
		}

		/// <summary>
		/// Reads the controller's device keys, looks each one up in the VM's hardware, and collects
		/// the unit numbers. Keys that match no device, and devices with no unit number, are
		/// skipped.
		/// </summary>
		private IList<int> GetAssignedUnitNumbers(VirtualController controller)
		{
			int[] ctrlDeviceKeys = controller.Device;
			VirtualDevice[] devices = _vm.Config.Hardware.Device;
			var unitNumbers = new List<int>();

			if (ctrlDeviceKeys == null) return unitNumbers;

			foreach (var ctrlDeviceKey in ctrlDeviceKeys)
			{ 
				var device = devices.FirstOrDefault(d => d.Key == ctrlDeviceKey);

				if (device == null) continue;

				if (device.UnitNumber != null)
				{
					unitNumbers.Add(device.UnitNumber.Value);
				}
			}

			return unitNumbers;
		}
		

		private IList<int> GetAssignedDeviceKeys()
		{
			var devices = _vm.Config.Hardware.Device;
			var keys = new List<int>();
			foreach (var device in devices)
			{
				if (device == null) continue;
				keys.Add(device.Key);
			}

			return keys;
		}

		/// <summary>
		/// Returns the first IDE controller with no attached device list or fewer than two devices,
		/// which matches the two units 0 and 1 that GetNextUnitNumber allows for IDE.
		/// </summary>
		private VirtualController GeIdeController()
		{
			var ideControllers = _vm.Config.Hardware.Device.OfType<VirtualIDEController>();
			foreach (var ideController in ideControllers)
			{
				if (ideController.Device == null)
				{
					return ideController;
				}
				if (ideController.Device.Length < 2)
				{
					return ideController;
				}
			}

			throw new VsphereServiceException("No IDE controller with free nodes available.");
		}

		private VirtualController GetScsiController()
		{
			// Only the first match is used, even if the VM has several SCSI controllers.
			return (VirtualController)_vm.Config.Hardware.Device.FirstOrDefault(IsScsiController);
		}

		private static bool IsScsiController(VirtualDevice device)
		{
			if (device is ParaVirtualSCSIController)
			{
				return true;
			}
			if (device is VirtualSCSIController)
			{
				return true;
			}

			// Devices that are not SCSI controller types are matched on their label text instead.
			return device.DeviceInfo.Label.IndexOf("SCSI controller", 0, StringComparison.InvariantCultureIgnoreCase) > 0;
		}

		private VirtualDeviceConfigSpec CreateScsiControllerSpec()
		{
			// The controller type comes from the compute resource's recommendation for the guest
			// OS in the VM's resource pool.
			var computeResourceRef = _vSphereSvc.ResPool.GetComputeResource(_vm.ResourcePool);
			return DeviceConfigSpecFactory.ScsiControllerSpec(_vSphereSvc.ComputeResource.GetRecommendedScsiController(computeResourceRef, _vm.Guest.GuestId), GetNextDeviceKey());
		}
		private string VmxFolder
		{
			// The folder part of the VMX path, which is used both to search for existing .vmdk
			// files and as the prefix for the new disk's file name.
			get { return Path.GetDirectoryName(_vm.Config.Files.VmPathName); }
		}
	}
}
