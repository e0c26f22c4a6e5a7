/*
 * Builds vSphere device config specs for virtual network adapters: an "add" spec for a new NIC and
 * an "edit" spec that attaches an existing NIC to another network. Each public entry point first
 * builds a backing, either a standard network found by name or a distributed port group given by
 * its key and switch UUID. It then passes that backing to a private overload that does the shared
 * work. The create path builds the adapter object from a type name, while the update path changes
 * the card object the caller passes in.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec.Factory
{
    public class NicConfigSpecFactory
    {
        public static VirtualDeviceConfigSpec NicSpecForCreate(NicInfo nicInfo, string networkName)
        {
            VirtualEthernetCardNetworkBackingInfo nicBackingInfo = NetworkBackingInfo(networkName);
            return NicSpecForCreate(nicInfo, nicBackingInfo);
        }

        /// <summary>
        /// Backs the new NIC with a distributed virtual switch port group, identified by its
        /// portgroup key and the switch UUID.
        /// </summary>
        public static VirtualDeviceConfigSpec NicSpecForCreate(NicInfo nicInfo, string portGroupKey, string portSwitchUuid)
        {
            VirtualEthernetCardDistributedVirtualPortBackingInfo nicBackingInfo = DvPortGroupBackingInfo(portGroupKey, portSwitchUuid);
            return NicSpecForCreate(nicInfo, nicBackingInfo);
        }

        private static VirtualDeviceConfigSpec NicSpecForCreate(NicInfo nicInfo, VirtualDeviceBackingInfo nicBackingInfo)
        {
            // DeviceKey becomes the device's Key, so a missing key throws before any device object
            // is built.
            if (!nicInfo.DeviceKey.HasValue)
            {
                throw new ArgumentNullException("DeviceKey");
            }

            var nic = CreateNic(nicInfo.NicType);
            nic.Backing = nicBackingInfo;
            // This address type lets vSphere assign the MAC address, which is why no MacAddress is
            // set here.
            nic.AddressType = "Generated";
            nic.Key = nicInfo.DeviceKey.Value;
            // A null ConnectAtPowerOn counts as false, so the NIC starts disconnected.
            nic.Connectable = new VirtualDeviceConnectInfo { StartConnected = nicInfo.ConnectAtPowerOn ?? false };

            return new VirtualDeviceConfigSpec { Operation = VirtualDeviceConfigSpecOperation.add, Device = nic };
        }

        /// <summary>
        /// Matches the type name exactly and case-sensitively. The SR-IOV name is recognised but
        /// rejected, and any other name, including null, throws with the name in the message.
        /// </summary>
        private static VirtualEthernetCard CreateNic(string nicType)
        {
            switch (nicType)
            {
                case "VirtualVmxnet":
                    return new VirtualVmxnet();
                case "VirtualVmxnet2":
                    return new VirtualVmxnet2();
                case "VirtualVmxnet3":
                    return new VirtualVmxnet3();
                case "VirtualE1000":
                    return new VirtualE1000();
                case "VirtualE1000e":
                    return new VirtualE1000e();
                case "VirtualPCNet32":
                    return new VirtualPCNet32();
                case "VirtualSriovEthernetCard":
                    throw new VsphereServiceException("VirtualSriovEthernetCard not supported by IP.");
                default:
                    throw new VsphereServiceException(String.Format(CultureInfo.InvariantCulture, "Unknown NIC adapter {0}", nicType));
            }
        }

        public static VirtualDeviceConfigSpec NicSpecForUpdate(VirtualEthernetCard nic, string networkName)
        {
            VirtualEthernetCardNetworkBackingInfo nicBackingInfo = NetworkBackingInfo(networkName);
            return NicSpecForUpdate(nic, nicBackingInfo);
        }

        public static VirtualDeviceConfigSpec NicSpecForUpdate(VirtualEthernetCard nic, string portGroupKey, string portSwitchUuid)
        {
            VirtualEthernetCardDistributedVirtualPortBackingInfo nicBackingInfo = DvPortGroupBackingInfo(portGroupKey, portSwitchUuid);
            return NicSpecForUpdate(nic, nicBackingInfo);
        }

        /// <summary>
        /// Sets the backing on the caller's own card object, so the object passed in changes as a
        /// side effect. The edit spec carries that same object, with its key and other settings as
        /// they were.
        /// </summary>
        private static VirtualDeviceConfigSpec NicSpecForUpdate(VirtualDevice nic, VirtualDeviceBackingInfo nicBackingInfo)
        {
            nic.Backing = nicBackingInfo;

            return new VirtualDeviceConfigSpec { Operation = VirtualDeviceConfigSpecOperation.edit, Device = nic };
        }

        private static VirtualEthernetCardNetworkBackingInfo NetworkBackingInfo(string networkName)
        {
            var nicBacking = new VirtualEthernetCardNetworkBackingInfo();
            // DeviceName carries the network name that the NIC will attach to.
            nicBacking.DeviceName = networkName;
            return nicBacking;
        }

        private static VirtualEthernetCardDistributedVirtualPortBackingInfo DvPortGroupBackingInfo(string portGroupKey, string portSwitchUuid)
        {
            var nicBacking = new VirtualEthernetCardDistributedVirtualPortBackingInfo
            {
                Port = new DistributedVirtualSwitchPortConnection
                {
                    PortgroupKey = portGroupKey,
                    SwitchUuid = portSwitchUuid
                }
            };
            return nicBacking;
        }
    }
}
