using System;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// Common device view; IVsphereVirtualDisk extends it.
    /// </summary>
    public interface IVsphereDevice
    {
        /// <summary>
        /// Type
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Backing Type
        /// </summary>
        string BackingType { get; }

        /// <summary>
        /// Key
        /// </summary>
        int Key { get; }

        /// <summary>
        /// ControllerKey
        /// </summary>
        int? ControllerKey { get; }

        /// <summary>
        /// UnitNumber
        /// </summary>
        int? UnitNumber { get; }

        /// <summary>
        /// Connected
        /// </summary>
        bool? Connected { get; }

        /// <summary>
        /// StartConnected
        /// </summary>
        bool? StartConnected { get; }

        /// <summary>
        /// AllowConnectGuestControl
        /// </summary>
        bool? AllowConnectGuestControl { get; }

        /// <summary>
        /// ConnectStatus
        /// </summary>
        string ConnectStatus { get; }

        /// <summary>
        /// Label
        /// </summary>
        string Label { get; }

        /// <summary>
        /// Summary
        /// </summary>
        string Summary { get; }
    }
}
