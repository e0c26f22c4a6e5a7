/*
 * Groups string constants for settable option values into nested static classes by subject: CD
 * drive type, disk provisioning, disk backing type, network card type and wait condition. Because
 * they are const, each value is compiled into any assembly that uses it, so changing a string
 * needs those callers rebuilt.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Strings
{
    public static class Options
    {
        /// <summary>
        /// The settable types of .iso drives
        /// </summary>
        public static class CdDriveType
        {
            /// <summary>
            /// These values are readable phrases with spaces, as are the DiskProvision and WaitFor
            /// values. The DiskType and NicType values have no spaces.
            /// </summary>
            public const string ClientDevice = "Client Device";
            public const string HostDevice = "Host Device";
            public const string DatastoreIsoFile = "Datastore ISO File";
        }

        /// <summary>
        /// The disk provisioning type - equivalent to the VirtualDiskFlatVer2BackingInfo.ThinProvisioned and
        /// VirtualDiskFlatVer2BackingInfo.EagerlyScrub properties
        /// </summary>
        public static class DiskProvision
        {
            public const string ThickProvisionLazyZeroed = "Thick Provision Lazy Zeroed";
            public const string ThickProvisionEagerZeroed = "Thick Provision Eager Zeroed";
            public const string ThinProvision = "Thin Provision";
        }

        /// <summary>
        /// The disk backing type
        /// </summary>
        public static class DiskType
        {
            public const string RawVirtual = "RawVirtual";
            public const string RawPhysical = "RawPhysical";
            public const string Flat = "Flat";
            public const string Unknown = "Unknown";
        }

        /// <summary>
        /// Network interface card types
        /// </summary>
        public static class NicType
        {
            public const string VirtualE1000 = "VirtualE1000";
            /// <summary>
            /// The value ends in a lowercase e while the constant name ends in an uppercase E, so a
            /// case-sensitive comparison must use this exact string.
            /// </summary>
            public const string VirtualE1000E = "VirtualE1000e";
            public const string VirtualVmxnet = "VirtualVmxnet";
            public const string VirtualVmxnet2 = "VirtualVmxnet2";
            public const string VirtualVmxnet3 = "VirtualVmxnet3";
            public const string VirtualSriovEthernetCard = "VirtualSriovEthernetCard";
            /// <summary>
            /// The value has an uppercase PC while the constant name is written PcNet32.
            /// </summary>
            public const string VirtualPcNet32 = "VirtualPCNet32";
        }
        
        /// <summary>
        /// Wait for conditions
        /// </summary>
        public static class WaitFor
        {
            public const string VmPoweredOn = "VM Powered On";
            public const string VmPoweredOff = "VM Powered Off";
            public const string VmGuestOsRunning = "VM Guest OS Running";
            public const string VmToolsRunning = "VM Tools Running";
            /// <summary>
            /// Listed with the wait conditions, but it names no condition to wait for.
            /// </summary>
            public const string DoNotWait = "Do Not Wait";
        }
    }
}
