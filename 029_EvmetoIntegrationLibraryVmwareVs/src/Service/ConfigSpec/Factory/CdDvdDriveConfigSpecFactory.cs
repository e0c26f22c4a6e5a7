/*
 * Turns CD/DVD drive settings into vSphere device change specs: an add spec for a new
 * VirtualCdrom, or an edit spec for an existing drive. It also builds the three backings (client
 * passthrough, host ATAPI device, datastore ISO), chosen by the drive type string. Each backing
 * builder requires a non-null list of backing option type names and throws VsphereServiceException
 * when its own type is absent, so callers must fetch those options first.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec.Factory
{
    // ReSharper disable once InconsistentNaming
    public class CdDvdDriveConfigSpecFactory
    {
        /// <summary>
        /// A missing device key throws ArgumentNullException naming DeviceKey; a null ideCtrlKey is
        /// passed through unchanged as the controller key.
        /// </summary>
        public static VirtualDeviceConfigSpec CdDvdDriveSpecForCreate(CdDvdDriveInfo driveInfo, int? ideCtrlKey,
            int unitNumber, VirtualDeviceBackingInfo backing)
        {
            if (!driveInfo.DeviceKey.HasValue)
            {
                throw new ArgumentNullException(nameof(CdDvdDriveInfo.DeviceKey));
            }

            // When ConnectAtPowerOn is null the drive starts disconnected.
            var drive = new VirtualCdrom
            {
                Key = driveInfo.DeviceKey.Value,
                ControllerKey = ideCtrlKey,
                UnitNumber = unitNumber,
                Connectable = new VirtualDeviceConnectInfo
                {
                    StartConnected = driveInfo.ConnectAtPowerOn.GetValueOrDefault(false)
                },
                Backing = backing
            };

            return new VirtualDeviceConfigSpec
            {
                Operation = VirtualDeviceConfigSpecOperation.add,
                Device = drive
            };
        }

        /// <summary>
        /// The given device is changed in place and then wrapped in an edit spec. Its backing is
        /// always replaced, while StartConnected changes only when ConnectAtPowerOn has a value,
        /// and then drive.Connectable must be non-null.
        /// </summary>
        public static VirtualDeviceConfigSpec CdDvdDriveSpecForUpdate(VirtualDevice drive, CdDvdDriveInfo driveInfo, IList<string> backingOptions)
        {
            drive.Backing = CdDvdDriveBacking(backingOptions, driveInfo);
            if (driveInfo.ConnectAtPowerOn.HasValue)
            {
            drive.Connectable.StartConnected = driveInfo.ConnectAtPowerOn.Value;
            }
            return new VirtualDeviceConfigSpec
            {
                Operation = VirtualDeviceConfigSpecOperation.edit,
                Device = drive
            };
        }

        public static VirtualDeviceBackingInfo CdDvdDriveBacking(IList<string> backingOptions, CdDvdDriveInfo driveInfo)
        {
            // Matching is exact and case-sensitive against three display strings. For example,
            // "Host Device" selects the ATAPI backing, while a null or unlisted type falls to
            // default and throws.
            switch (driveInfo.DriveType)
            {
                case "Client Device":
                    return ClientDeviceBacking(backingOptions);
                case "Host Device":
                    return HostDeviceBacking(backingOptions, driveInfo);
                case "Datastore ISO File":
                    return IsoDeviceBacking(backingOptions, driveInfo);
                default:
                    throw new VsphereServiceException("Invalid CD/DVD Drive Type specified");
            }
        }

        public static VirtualCdromIsoBackingInfo IsoDeviceBacking(IList<string> backingOptions, CdDvdDriveInfo driveInfo)
        {
            if (backingOptions == null)
            {
                throw new ArgumentNullException(nameof(backingOptions));
            }

            // The option list holds backing type names, so support is checked by exact name before
            // any backing is built.
            if (!backingOptions.Contains("VirtualCdromIsoBackingInfo"))
            {
                throw new VsphereServiceException("ISO CD/DVD backing not supported");
            }

            // An ISO backing needs a file path; without one, building stops here.
            if (driveInfo.IsoFilePath.IsNullOrEmpty())
            {
                throw new VsphereServiceException("ISO file path not specified");
            }

            // The ISO's datastore comes from IsoDatastoreMor through MoRef and is converted to the
            // ManagedObjectReference type the backing field needs.
            return new VirtualCdromIsoBackingInfo
            {
                Datastore = (ManagedObjectReference)MoRef.DatastoreRef(driveInfo.IsoDatastoreMor),
                FileName = driveInfo.IsoFilePath
            };
        }

        public static VirtualCdromAtapiBackingInfo HostDeviceBacking(IList<string> backingOptions, CdDvdDriveInfo driveInfo)
        {
            if (backingOptions == null)
            {
                throw new ArgumentNullException(nameof(backingOptions));
            }

            if (!backingOptions.Contains("VirtualCdromAtapiBackingInfo"))
            {
                throw new VsphereServiceException("Host CD/DVD backing not supported");
            }

            if (driveInfo.HostDevicePath.IsNullOrEmpty())
            {
                throw new VsphereServiceException("Host CD/DVD drive device path not specified");
            }

            // The host device path is used exactly as given.
            return new VirtualCdromAtapiBackingInfo
            {
                DeviceName = driveInfo.HostDevicePath
            };
        }

        public static VirtualCdromRemotePassthroughBackingInfo ClientDeviceBacking(IList<string> backingOptions)
        {
            if (backingOptions == null)
            {
                throw new ArgumentNullException(nameof(backingOptions));
            }

            if (!backingOptions.Contains("VirtualCdromRemotePassthroughBackingInfo"))
            {
                throw new VsphereServiceException("Client CD/DVD backing not supported");
            }

            // Non-exclusive, auto-detecting passthrough. No drive info is needed, which lets
            // CreateVmConfigSpec call this with only the options list.
            return new VirtualCdromRemotePassthroughBackingInfo
            {
                Exclusive = false,
                UseAutoDetect = true,
                DeviceName = string.Empty
            };
        }
    }
}
