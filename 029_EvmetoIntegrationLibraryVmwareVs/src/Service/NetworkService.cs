namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;

    using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
    using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
    using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
    using VMware.Vim;

    /// <summary>
    /// Provides access to networks.
    /// </summary>
    public class NetworkService : ServiceUtility, INetworkService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkService"/> class.
        /// </summary>
        /// <param name="vimClient">Vim client.</param>
        /// <param name="vsphereSvc">Vsphere service.</param>
        public NetworkService(VimClient vimClient, IVsphereService vsphereSvc)
            : base(vimClient, vsphereSvc)
        {
        }

        /// <summary>
        /// Gets the network name of the network reference.
        /// </summary>
        /// <param name="networkRef">Network reference.</param>
        /// <returns>Network name.</returns>
        public string GetNetworkName(MoRef networkRef)
        {
            return this.GetNetwork(networkRef, Properties("Name")).Name;
        }

        /// <summary>
        /// Gets the network of the specified network reference.
        /// </summary>
        /// <param name="networkRef">Network reference.</param>
        /// <returns>Vsphere network.</returns>
        public IVsphereNetwork GetNetwork(MoRef networkRef)
        {
            return new VsphereNetwork(this.GetNetwork(networkRef, VsphereNetwork.Properties));
        }

        /// <summary>
        /// Gets the distributed port group of the specified network reference.
        /// </summary>
        /// <param name="dvPortGroupRef">Network reference.</param>
        /// <returns>Vsphere port group.</returns>
        public IVsphereDvPortGroup GetDvPortGroup(MoRef dvPortGroupRef)
        {
            return new VsphereDvPortGroup(this.GetDvPortGroup(dvPortGroupRef, VsphereDvPortGroup.Properties));
        }

        /// <summary>
        /// Gets the distributed virtual switch of the specified network reference.
        /// </summary>
        /// <param name="dvSwitchRef">Network reference.</param>
        /// <returns>The distributed virtual switch.</returns>
        public IVsphereDvSwitch GetDvSwitch(MoRef dvSwitchRef)
        {
            return new VsphereDvSwitch(this.GetDvSwitch(dvSwitchRef, VsphereDvSwitch.Properties));
        }

        /// <summary>
        /// Gets a list of networks with properties limited by a filter.
        /// Useful for savings bandwith when faced with limited bandwidth.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <returns>A list of networks.</returns>
        public IList<IVsphereNetwork> GetNetworks(NameValueCollection filters)
        {
            List<IVsphereNetwork> networks = new List<IVsphereNetwork>();

            // Only the properties listed in VsphereNetwork.Properties are fetched, so each view
            // carries just what the wrapper needs; the filters narrow the result on the server
            // side.
            List<EntityViewBase> entityViews = this.VimClient.FindEntityViews(typeof(Network), null, filters, VsphereNetwork.Properties);

            // A null result means nothing matched, and the caller gets an empty list rather than
            // null.
            if (entityViews == null)
            {
                return networks;
            }

            foreach (EntityViewBase entityView in entityViews)
            {
                // The search was for the Network type, so every returned view is expected to be a
                // Network; any other view would make this cast throw InvalidCastException.
                Network network = (Network)entityView;
                networks.Add(new VsphereNetwork(network));
            }

            return networks;
        }

        /// <summary>
        /// Gets the networks matching the specified network references.
        /// </summary>
        /// <param name="networkRefs">The network references to be included.</param>
        /// <returns>A list of networks.</returns>
        public IEnumerable<IVsphereNetwork> GetNetworks(List<MoRef> networkRefs)
        {
            List<IVsphereNetwork> networks = new List<IVsphereNetwork>();

            // Every network is fetched with no filter and then matched in memory, so the cost
            // grows with the total number of networks, not with the number of references asked
            // for.
            List<EntityViewBase> entityViews = this.VimClient.FindEntityViews(typeof(Network), null, null, VsphereNetwork.Properties);

            if (entityViews == null)
            {
                return networks;
            }

            foreach (EntityViewBase entityView in entityViews)
            {
                Network network = (Network)entityView;
                // This keeps a network when some reference in networkRefs has the same string form
                // as its MoRef. An empty networkRefs therefore gives an empty result, and a null
                // networkRefs throws ArgumentNullException.
                if (!networkRefs.All(nRef => nRef.ToString() != network.MoRef.ToString()))
                {
                    networks.Add(new VsphereNetwork(network));
                }
            }

            // The order follows the server's order and not the order of networkRefs; a reference
            // with no matching network is skipped silently.
            return networks;
        }

        /// <summary>
        /// Gets networks with properties limited by a filter and sends the networks to a publisher.
        /// Useful for saving bandwith when faced with limited bandwidth.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <param name="publisher">The network publisher.</param>
        public void GetNetworks(NameValueCollection filters, ICollectionPublisher<IVsphereNetwork> publisher)
        {
            // FindEntityViews may return null when nothing matches; the shared helper treats that
            // as no items and publishes nothing.
            GetNetworks(this.VimClient.FindEntityViews(typeof(Network), null, filters, VsphereNetwork.Properties), publisher);
        }

        /// <summary>
        /// Gets a host's networks with properties limited by a filter.
        /// Useful for savings bandwith when faced with limited bandwidth.
        /// </summary>
        /// <param name="computeResRef">Compute resource managed object reference of the host.</param>
        /// <returns>A list of host networks.</returns>
        public IList<IVsphereNetwork> GetNetworks(MoRef computeResRef)
        {
            List<IVsphereNetwork> hostNetworks = new List<IVsphereNetwork>();

            // The host's networks come from the config target of its compute resource and not from
            // a global search.
            ConfigTarget configTarget = this.GetConfigTarget(computeResRef);

            // A missing or empty network array means the host has no networks, so an empty list is
            // returned before any view is requested.
            if (configTarget.Network == null || configTarget.Network.Length == 0)
            {
                return hostNetworks;
            }

            // Each entry wraps a network summary, whose inner Network member holds the actual
            // reference, hence the double member access.
            IEnumerable<ManagedObjectReference> networks = configTarget.Network.Select(networkInfo => networkInfo.Network.Network);
            foreach (Network network in this.VimClient.GetViews(networks, VsphereNetwork.Properties))
            {
                hostNetworks.Add(new VsphereNetwork(network));
            }

            return hostNetworks;
        }

        /// <summary>
        /// Gets a host's networks with properties limited by a filter and sends the networks to a publisher.
        /// Useful for saving bandwith when faced with limited bandwidth.
        /// </summary>
        /// <param name="computeResRef">Compute resource managed object reference of the host.</param>
        /// <param name="filters">The filters.</param>
        /// <param name="publisher">The network publisher.</param>
        public void GetNetworks(MoRef computeResRef, NameValueCollection filters, ICollectionPublisher<IVsphereNetwork> publisher)
        {
            // Only networks in the config target that also match the filters are published.
            ConfigTarget configTarget = this.GetConfigTarget(computeResRef);

            if (configTarget.Network == null || configTarget.Network.Length == 0)
            {
                return;
            }

            IEnumerable<ManagedObjectReference> networks = configTarget.Network.Select(networkInfo => networkInfo.Network.Network);

            // The filtered views are fetched in one call and matched against the host's references.
            List<EntityViewBase> entityViews = this.VimClient.FindEntityViews(typeof(Network), null, filters, VsphereNetwork.Properties);
            GetNetworks(entityViews == null ? null : entityViews.Where(view => networks.Any(nRef => nRef.ToString() == view.MoRef.ToString())), publisher);
        }

        /// <summary>
        /// Gets the networks from vsphere and sends them to a publisher.
        /// </summary>
        /// <param name="networkViews">Network views from vsphere.</param>
        /// <param name="publisher">The network publisher.</param>
        private static void GetNetworks(IEnumerable<ViewBase> networkViews, ICollectionPublisher<IVsphereNetwork> publisher)
        {
            // A null view collection publishes nothing and does not throw.
            if (networkViews == null)
            {
                return;
            }

            // The foreach casts each view to Network, so any view of another type throws
            // InvalidCastException.
            foreach (Network network in networkViews)
            {
                publisher.AddItem(new VsphereNetwork(network));
            }
        }

        /// <summary>
        /// Gets a network.
        /// </summary>
        /// <param name="networkRef">Network reference.</param>
        /// <param name="properties">The properties to be retrieved.</param>
        /// <returns>The network.</returns>
        private Network GetNetwork(MoRef networkRef, string[] properties)
        {
            // The message is built before the call so that both catch blocks report which
            // reference failed.
            var errMsg = string.Format(CultureInfo.InvariantCulture, "GetNetwork error for {0}", networkRef);
            try
            {
                return (Network)this.VimClient.GetView((ManagedObjectReference)networkRef, properties);
            }
            catch (VimException vEx)
            {
                throw ErrorUtility.VsphereServiceException(errMsg, vEx);
            }
            catch (Exception ex)
            {
                throw ErrorUtility.VsphereServiceException(errMsg, ex);
            }
        }

        /// <summary>
        /// Gets the distributed port group of the specified reference.
        /// </summary>
        /// <param name="dvPortGroupRef">Managed object reference for the dv port group.</param>
        /// <param name="properties">The properties to be retrieved.</param>
        /// <returns>Vsphere distributed virtual port group.</returns>
        private DistributedVirtualPortgroup GetDvPortGroup(MoRef dvPortGroupRef, string[] properties)
        {
            // Same pattern as GetNetwork: every failure, including a bad cast, comes out as a
            // VsphereServiceException.
            var errMsg = string.Format(CultureInfo.InvariantCulture, "GetDvPortGroup error for {0}", dvPortGroupRef);
            try
            {
                return (DistributedVirtualPortgroup)this.VimClient.GetView((ManagedObjectReference)dvPortGroupRef, properties);
            }
            catch (VimException vEx)
            {
                throw ErrorUtility.VsphereServiceException(errMsg, vEx);
            }
            catch (Exception ex)
            {
                throw ErrorUtility.VsphereServiceException(errMsg, ex);
            }
        }

        /// <summary>
        /// Gets the distributed virtual switch of the specified reference.
        /// </summary>
        /// <param name="dvSwitchRef">Managed object reference for the dv switch.</param>
        /// <param name="properties">The properties to be retrieved.</param>
        /// <returns>Vsphere distributed virtual switch.</returns>
        private DistributedVirtualSwitch GetDvSwitch(MoRef dvSwitchRef, string[] properties)
        {
            // Same pattern as GetNetwork: every failure, including a bad cast, comes out as a
            // VsphereServiceException.
            var errMsg = string.Format(CultureInfo.InvariantCulture, "GetDvSwitch error for {0}", dvSwitchRef);
            try
            {
                return (DistributedVirtualSwitch)this.VimClient.GetView((ManagedObjectReference)dvSwitchRef, properties);
            }
            catch (VimException vEx)
            {
                throw ErrorUtility.VsphereServiceException(errMsg, vEx);
            }
            catch (Exception ex)
            {
                throw ErrorUtility.VsphereServiceException(errMsg, ex);
            }
        }

        /// <summary>
        /// Gets the configuration target of the specified computer resource reference.
        /// </summary>
        /// <param name="computeResRef">Managed object reference for the computer resource.</param>
        /// <returns>Configuration target.</returns>
        private ConfigTarget GetConfigTarget(MoRef computeResRef)
        {
            // The lookup goes through the shared compute resource service, whose cast fails if
            // VsphereSvc holds a different implementation.
            return this.ComputeResSvc.GetConfigTarget(computeResRef);
        }
    }
}
