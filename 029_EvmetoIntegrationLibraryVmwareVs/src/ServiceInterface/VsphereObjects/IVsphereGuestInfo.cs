using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// Guest view of a VM; every field is optional.
    /// </summary>
    public interface IVsphereGuestInfo
    {
        /// <summary>
        /// AppHeartbeatStatus
        /// </summary>
        string AppHeartbeatStatus { get; }

        /// <summary>
        /// GuestFamily
        /// </summary>
        string GuestFamily { get; }

        /// <summary>
        /// GuestFullName
        /// </summary>
        string GuestFullName { get; }

        /// <summary>
        /// GuestId
        /// </summary>
        string GuestId { get; }

        /// <summary>
        /// GuestKernelCrashed
        /// </summary>
        bool? GuestKernelCrashed { get; }

        /// <summary>
        /// GuestOperationsReady
        /// </summary>
        bool? GuestOperationsReady { get; }

        /// <summary>
        /// GuestState
        /// </summary>
        string GuestState { get; }

        /// <summary>
        /// GuestStateChangeSupported
        /// </summary>
        bool? GuestStateChangeSupported { get; }

        /// <summary>
        /// HostName
        /// </summary>
        string HostName { get; }

        /// <summary>
        /// InteractiveGuestOperationsReady
        /// </summary>
        bool? InteractiveGuestOperationsReady { get; }

        /// <summary>
        /// IpAddress
        /// </summary>
        string IpAddress { get; }

        /// <summary>
        /// IpAddressList
        /// </summary>
        IList<string> IpAddressList { get; }

        /// <summary>
        /// ToolsRunningStatus
        /// </summary>
        string ToolsRunningStatus { get; }

        /// <summary>
        /// ToolsVersion
        /// </summary>
        string ToolsVersion { get; }

        /// <summary>
        /// ToolsVersionStatus
        /// </summary>
        string ToolsVersionStatus { get; }

        /// <summary>
        /// IpAddress of v4
        /// </summary>
        string IpV4Address { get; }

        /// <summary>
        /// IpAddress of v6
        /// </summary>
        string IpV6Address { get; }
    }
}
