/*
 * Collects hosts as HostAd when they pass the constructor's filters. Only the "Name" criterion can
 * reject a host, and the response then publishes without further filtering.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class HostPublisher : CollectionPublisher<IVsphereHost>
    {
        public HostPublisher(IFilterCollection filters) : base(false, filters)
        {
        }

        public override void AddItem(IVsphereHost item)
        {
            if (Filters == null || IncludeItem(item))
                Items.Add(new HostAd(item));
        }

        protected override string ItemName(IVsphereHost item)
        {
            return item.Name;
        }
    }
}
