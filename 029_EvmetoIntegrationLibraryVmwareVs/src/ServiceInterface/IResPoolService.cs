/*
 * Declares resource pool queries: mapping a pool to its compute resource, reading one pool, and
 * listing pools by filter or by owner MoRef.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

using System.Collections.Generic;
using System.Collections.Specialized;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public interface IResPoolService
    {
        MoRef GetComputeResource(MoRef resPoolRef);
        IVsphereResPool GetResPool(MoRef resPoolRef);
        /// <summary>
        /// excludeVirtualApp defaults to false for callers typed as this interface. The publisher
        /// overload has no such flag.
        /// </summary>
        IList<IVsphereResPool> GetResPools(NameValueCollection filters, bool excludeVirtualApp = false);
        void GetResPools(NameValueCollection filters, ICollectionPublisher<IVsphereResPool> publisher);
        IList<IVsphereResPool> GetResPools(MoRef ownerRef);
    }
}
