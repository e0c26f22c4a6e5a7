/*
 * Presents a VMware.Vim VirtualDisk through IVsphereVirtualDisk, deriving most values from the
 * disk's Backing object. The private Backing* getters cast Backing with as, so each one yields
 * null unless the backing is of that class or a subclass. The public getters pick whichever cast
 * applies. DiskMode and Uuid instead read a property of that name by reflection, so they work for
 * any backing class that exposes one. Nothing is cached; each read inspects the current Backing.
 */
using System;
using System.Reflection;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    ///     Wrap VMware.Vim.VirtualDisk instance with a domain specific interface instance.
    /// </summary>
    public class VsphereVirtualDisk : VsphereDevice, IVsphereVirtualDisk
    {
        public VsphereVirtualDisk(VirtualDisk virtualDisk) : base(virtualDisk)
        {
            // The base VsphereDevice constructor receives the same disk before this null check
            // runs.
            _virtualDisk = virtualDisk ?? throw new ArgumentNullException(nameof(virtualDisk));
        }

        /// <inheritdoc />
        public long? CapacityInBytes => _virtualDisk.CapacityInBytes;

        /// <inheritdoc />
        public string DiskObjectId => _virtualDisk.DiskObjectId;

        /// <inheritdoc />
        public string DiskMode
        {
            get
            {
                // Looks up the property by reflection on the runtime backing type. The result is
                // null when there is no backing or when that type has no public DiskMode property;
                // otherwise the value is returned through ToString.
                var backing = _virtualDisk.Backing;
                var type = _virtualDisk.Backing?.GetType();
                var diskModeObj = GetPropertyValue("DiskMode", backing, type);
                return diskModeObj?.ToString();
            }
        }

        /// <inheritdoc />
        public string Uuid
        {
            get
            {
                // Uses the same reflective lookup as DiskMode, for a property named Uuid.
                var backing = _virtualDisk.Backing;
                var type = _virtualDisk.Backing?.GetType();
                var uuidObj = GetPropertyValue("Uuid", backing, type);
                return uuidObj?.ToString();
            }
        }

        /// <inheritdoc />
        public string DiskType
        {
            get
            {
                // The checks run in this order and the first match wins: a RawDiskVer2 backing is
                // RawVirtual, a flat Ver1 or Ver2 backing is Flat, and only after that is the raw
                // disk mapping's CompatibilityMode consulted.
                if (BackingRawDiskV2 != null)
                {
                    return "RawVirtual";
                }

                if (BackingFlatV1 != null)
                {
                    return "Flat";
                }

                if (BackingFlatV2 != null)
                {
                    return "Flat";
                }

                // CompatibilityMode is non-null only for a RawDiskMappingVer1 backing. It is
                // compared ignoring case, so "PHYSICALMODE" also gives RawPhysical.
                if (string.Equals(CompatibilityMode,
                    "physicalMode",
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    return "RawPhysical";
                }
                
                if (string.Equals(CompatibilityMode,
                    "virtualMode",
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    return "RawVirtual";
                }

                // Reached by any other backing, including a missing one, and by a mapping whose
                // mode matches neither string.
                return "Unknown";
            }
        }

        /// <inheritdoc />
        public string BackingDeviceName => BackingDevice?.DeviceName;

        /// <inheritdoc />
        public string BackingObjectId => BackingFile?.BackingObjectId;

        /// <inheritdoc />
        public string DatastoreMor => VsphereObject.ToString(BackingFile?.Datastore);

        /// <inheritdoc />
        public string FileName => BackingFile?.FileName;

        /// <inheritdoc />
        public string Provision
        {
            get
            {
                // Only flat Ver2 backings report a provisioning kind; any other backing gives
                // null.
                if (BackingFlatV2 == null) return null;

                // ThinProvisioned true wins whatever EagerlyScrub says; false or unset falls
                // through. So ThinProvisioned false with EagerlyScrub true gives "Thick Provision
                // Eager Zeroed", and leaving both unset gives null.
                if (BackingFlatV2.ThinProvisioned.HasValue)
                {
                    if (BackingFlatV2.ThinProvisioned.Value)
                    {
                        return "Thin Provision";
                    }
                }

                if (BackingFlatV2.EagerlyScrub.HasValue)
                {
                    return BackingFlatV2.EagerlyScrub.Value
                        ? "Thick Provision Eager Zeroed"
                        : "Thick Provision Lazy Zeroed";
                }

                // Unknown or Unsupported provision type
                return null;
            }
        }

        public string CompatibilityMode => BackingRawDiskMappingV1?.CompatibilityMode;
        
        /// <summary>
        /// Returns null for an empty name, a missing object or type, or a type with no public
        /// property of that name; GetProperty matches the name case-sensitively.
        /// </summary>
        private static object GetPropertyValue(string name, object obj, Type type)
        {
            if (name.IsNullOrEmpty()) return null;
            if (obj == null) return null;
            if (type == null) return null;

            PropertyInfo prop = type.GetProperty(name);
            return prop?.GetValue(obj);
        }

        #region Things for internal use....

        /// <summary>
        /// File-backed variants supply BackingObjectId, Datastore and FileName; for a backing
        /// outside this class those getters return null.
        /// </summary>
        private VirtualDeviceFileBackingInfo BackingFile => _virtualDisk?.Backing as VirtualDeviceFileBackingInfo;
        private VirtualDiskFlatVer1BackingInfo BackingFlatV1 => _virtualDisk?.Backing as VirtualDiskFlatVer1BackingInfo;
        private VirtualDiskFlatVer2BackingInfo BackingFlatV2 => _virtualDisk?.Backing as VirtualDiskFlatVer2BackingInfo;

        private VirtualDiskRawDiskMappingVer1BackingInfo BackingRawDiskMappingV1
            => _virtualDisk?.Backing as VirtualDiskRawDiskMappingVer1BackingInfo;

        private VirtualDiskSeSparseBackingInfo BackingSeSparseBackingInfo
            => _virtualDisk?.Backing as VirtualDiskSeSparseBackingInfo;

        private VirtualDiskSparseVer1BackingInfo BackingSparseV1 => _virtualDisk?.Backing as VirtualDiskSparseVer1BackingInfo;
        private VirtualDiskSparseVer2BackingInfo BackingSparseV2 => _virtualDisk?.Backing as VirtualDiskSparseVer2BackingInfo;
        /// <summary>
        /// Device-backed variants supply BackingDeviceName.
        /// </summary>
        private VirtualDeviceDeviceBackingInfo BackingDevice => _virtualDisk?.Backing as VirtualDeviceDeviceBackingInfo;
        private VirtualDiskRawDiskVer2BackingInfo BackingRawDiskV2 => _virtualDisk?.Backing as VirtualDiskRawDiskVer2BackingInfo;

        private VirtualDiskPartitionedRawDiskVer2BackingInfo BackingPartitionedRawDiskV2
            => _virtualDisk?.Backing as VirtualDiskPartitionedRawDiskVer2BackingInfo;

        #endregion
        
        private readonly VirtualDisk _virtualDisk;
    }
}
