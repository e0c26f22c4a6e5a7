/*
 * Describes one SDK virtual device. Its kind and backing kind are the runtime class names of the
 * SDK objects. Connection state and label are read through null-conditional access, so a device
 * without connectable or info data gives null.
 */
using System;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    public class VsphereDevice : VsphereObject, IVsphereDevice
    {
        private readonly VirtualDevice _device;

        public VsphereDevice(VirtualDevice device)
        {
            _device = device ?? throw new ArgumentNullException(nameof(device));
        }

        public string Type => _device.GetType().Name;
        public string BackingType => _device.Backing?.GetType().Name;
        public int Key => _device.Key;
        public int? ControllerKey => _device.ControllerKey;
        public int? UnitNumber => _device.UnitNumber;
        public bool? Connected => _device.Connectable?.Connected;
        public bool? StartConnected => _device.Connectable?.StartConnected;
        public bool? AllowConnectGuestControl => _device.Connectable?.AllowGuestControl;
        public string ConnectStatus => _device.Connectable?.Status;
        public string Label => _device.DeviceInfo?.Label;
        public string Summary => _device.DeviceInfo?.Summary;

        /// <summary>
        /// Holds the one virtual machine path from which devices are read, not paths on the device
        /// itself.
        /// </summary>
        public static string[] Properties =
        {
             "Config.Hardware.Device"
        };
    }
}
