/*
 * Holds display texts for device kinds and two fixed selections of them: List1 offers the three
 * concrete devices, and List2 pairs the all-devices choice with hard disks alone.
 */
using System.Collections.Generic;

namespace Evmeto.Vmware.Vsphere.Common.Strings
{
    public class DeviceTypeOptions
    {
        public const string AllDevices = "All Devices";
        public const string CdDvdDrive = "CD/DVD Drive";
        public const string HardDisk = "Hard Disk";
        public const string NetworkAdapter = "Network Adapter";

#pragma warning disable CA1819 // Properties should not return arrays
        /// <summary>
        /// Readonly fixes only the field's reference, so entries added or removed by any caller are
        /// seen by every later reader.
        /// </summary>
        public static readonly List<string> List1 = new List<string> { CdDvdDrive, HardDisk, NetworkAdapter };
        public static readonly List<string> List2 = new List<string> { AllDevices, HardDisk };
#pragma warning restore CA1819 // Properties should not return arrays
    }
}
