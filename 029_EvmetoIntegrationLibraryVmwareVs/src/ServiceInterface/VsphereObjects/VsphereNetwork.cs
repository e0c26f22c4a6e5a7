/*
 * Presents a VMware.Vim Network through IVsphereNetwork, reading the wrapped object on each
 * access. References become strings via VsphereObject.ToString, and the Host reference array
 * becomes a comma-separated string via ToCsv. Summary values are null when Summary is absent.
 */
using System;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    ///     Wrap VMware.Vim.Network instance with a domain specific interface instance.
    /// </summary>
    public class VsphereNetwork : VsphereObject, IVsphereNetwork
    {
        public VsphereNetwork(Network network)
        {
            // Rejecting null here lets the getters skip null checks on _network itself.
            _network = network ?? throw new ArgumentNullException(nameof(network));
        }

        /// <inheritdoc />
        public string Mor => VsphereObject.ToString(_network.MoRef);

        /// <inheritdoc />
        public string Name => _network.Name;

        /// <inheritdoc />
        public string ParentMor => VsphereObject.ToString(_network.Parent);

        /// <inheritdoc />
        public string Hosts => VsphereObject.ToCsv(_network.Host);

        /// <inheritdoc />
        public bool? Accessible => _network.Summary?.Accessible;

        /// <inheritdoc />
        public string IpPoolName => _network.Summary?.IpPoolName;

        /// <inheritdoc />
        public int? IpPoolId => _network.Summary?.IpPoolId;

        /// <summary>
        /// Property paths that correspond to the getters above.
        /// </summary>
        public static string[] Properties =
        {
            "Name",
            "Parent",
            "Host",
            "Summary.Accessible",
            "Summary.IpPoolName",
            "Summary.IpPoolId"
        };

        private readonly Network _network;
    }
}
