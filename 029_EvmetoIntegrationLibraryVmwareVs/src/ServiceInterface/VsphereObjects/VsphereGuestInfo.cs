/*
 * Exposes a guest's identity, state, tools status and network addresses from a VMware.Vim
 * GuestInfo through IVsphereGuestInfo. Most properties read the wrapped object on every access.
 * IpAddressList is built once from the per-NIC IP configuration and then cached. IpV4Address and
 * IpV6Address both go through that cached list, parse each entry with System.Net.IPAddress, and
 * join the entries of the matching family into a comma-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    ///     Wrap VMware.Vim.GuestInfo instance with a domain specific interface instance.
    /// </summary>
    public class VsphereGuestInfo : IVsphereGuestInfo
    {
        public VsphereGuestInfo(GuestInfo guestInfo)
        {
            // A null GuestInfo is rejected here, so the getters below can dereference _guestInfo
            // without checks.
            _guestInfo = guestInfo ?? throw new ArgumentNullException(nameof(guestInfo));
        }

        /// <inheritdoc />
        public string AppHeartbeatStatus => _guestInfo.AppHeartbeatStatus;

        /// <inheritdoc />
        public string GuestFamily => _guestInfo.GuestFamily;

        /// <inheritdoc />
        public string GuestFullName => _guestInfo.GuestFullName;

        /// <inheritdoc />
        public string GuestId => _guestInfo.GuestId;

        /// <inheritdoc />
        public bool? GuestKernelCrashed => _guestInfo.GuestKernelCrashed;

        /// <inheritdoc />
        public bool? GuestOperationsReady => _guestInfo.GuestOperationsReady;

        /// <inheritdoc />
        public string GuestState => _guestInfo.GuestState;

        /// <inheritdoc />
        public bool? GuestStateChangeSupported => _guestInfo.GuestStateChangeSupported;

        /// <inheritdoc />
        public string HostName => _guestInfo.HostName;

        /// <inheritdoc />
        public bool? InteractiveGuestOperationsReady => _guestInfo.InteractiveGuestOperationsReady;

        /// <inheritdoc />
        public string IpAddress => _guestInfo.IpAddress;

        /// <inheritdoc />
        public IList<string> IpAddressList
        {
            // Flattens each NIC's IpConfig.IpAddress entries into one list, in NIC order and then
            // entry order. It skips NICs without IP configuration and entries whose address is
            // null or empty, and it keeps duplicates.
            get
            {
                // The first build made while Net is non-null is reused, even if it is empty. Later
                // changes to the wrapped Net array are not seen, and callers share this one
                // mutable list, so adding to it changes what later reads return.
                if (_ipAddressList != null)
                {
                    return _ipAddressList;
                }

                var ipAddressList = new List<string>();
                // With no Net data an empty list is returned without being cached, so the next
                // read scans again.
                if (_guestInfo.Net == null)
                {
                    return ipAddressList;
                }

                foreach (var nicInfo in _guestInfo.Net)
                {
                    if (nicInfo.IpConfig?.IpAddress != null)
                    {
                        var ipAddrs = nicInfo.IpConfig.IpAddress
                            .Where(ip => !string.IsNullOrEmpty(ip?.IpAddress))
                            .Select(ip => ip.IpAddress);
                        ipAddressList.AddRange(ipAddrs);
                    }
                }

                _ipAddressList = ipAddressList;
                return _ipAddressList;
            }
        }

        /// <inheritdoc />
        public string ToolsRunningStatus => _guestInfo.ToolsRunningStatus;

        /// <inheritdoc />
        public string ToolsVersion => _guestInfo.ToolsVersion;

        /// <inheritdoc />
        public string ToolsVersionStatus => _guestInfo.ToolsVersionStatus2;

        /// <inheritdoc />
        public string IpV4Address => GetIpV4(IpAddressList);

        /// <inheritdoc />
        public string IpV6Address => GetIpV6(IpAddressList);

        private static string GetIpV4(IEnumerable<string> ipAddressList)
        {
            IEnumerable<string> ipv4s = ipAddressList.Where(IsIPv4);
            return string.Join(",", ipv4s);
        }

        private static bool IsIPv4(string ip)
        {
            return IpAddressFamily(ip) == System.Net.Sockets.AddressFamily.InterNetwork;
        }

        /// <summary>
        /// Works like GetIpV4 but for IPv6: the example list above gives "fe80::1".
        /// </summary>
        private static string GetIpV6(IEnumerable<string> ipAddressList)
        {
            IEnumerable<string> ipv6s = ipAddressList.Where(IsIPv6);
            return string.Join(",", ipv6s);
        }

        private static bool IsIPv6(string ip)
        {
            return IpAddressFamily(ip) == System.Net.Sockets.AddressFamily.InterNetworkV6;
        }

        /// <summary>
        /// Maps an address string to its family. Null, empty or unparsable input yields Unknown
        /// instead of throwing, so both filters drop it.
        /// </summary>
        private static System.Net.Sockets.AddressFamily IpAddressFamily(string ip)
        {
            if (ip.IsNullOrEmpty())
            {
                return System.Net.Sockets.AddressFamily.Unknown;
            }

            try
            {
                return System.Net.IPAddress.Parse(ip).AddressFamily;
            }
            catch (Exception)
            {
                return System.Net.Sockets.AddressFamily.Unknown;
            }
        }

        /// <summary>
        /// Property path list for this wrapper, in the same string form VsphereVm.Refresh passes to
        /// UpdateViewData.
        /// </summary>
        public static string[] Properties =
        {
            "Guest"
        };

        private readonly GuestInfo _guestInfo;
        /// <summary>
        /// Cache for IpAddressList; it stays null until the first read that finds Net data.
        /// </summary>
        private IList<string> _ipAddressList;
    }
}
