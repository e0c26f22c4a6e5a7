/*
 * Declares network lookups by MoRef, including distributed port groups and switches, and listings
 * by filter or by compute resource in list or publisher form.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

using System.Collections.Generic;
using System.Collections.Specialized;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public interface INetworkService
    {
        string GetNetworkName(MoRef networkRef);
        IVsphereNetwork GetNetwork(MoRef networkRef);
        IVsphereDvPortGroup GetDvPortGroup(MoRef dvPortGroupRef);
        IVsphereDvSwitch GetDvSwitch(MoRef dvSwitchRef);
        IList<IVsphereNetwork> GetNetworks(NameValueCollection filters);
        void GetNetworks(NameValueCollection filters, ICollectionPublisher<IVsphereNetwork> publisher);
        IList<IVsphereNetwork> GetNetworks(MoRef computeResRef);
        void GetNetworks(MoRef computeResRef, NameValueCollection filters, ICollectionPublisher<IVsphereNetwork> publisher);
        /// <summary>
        /// Takes a concrete List&lt;MoRef&gt;, so an array or other IList must be copied into a
        /// List first. It returns IEnumerable rather than IList, so callers cannot index the result
        /// directly.
        /// </summary>
        IEnumerable<IVsphereNetwork> GetNetworks(List<MoRef> computeResRef);
    }
}
