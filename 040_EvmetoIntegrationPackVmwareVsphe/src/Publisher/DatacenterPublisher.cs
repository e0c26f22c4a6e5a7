/*
 * Collects datacenters as DatacenterAd, filtering in AddItem by the Name criterion. Because base
 * receives false, the response applies no further filtering.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class DatacenterPublisher : CollectionPublisher<IVsphereDatacenter>
    {
        public DatacenterPublisher(IFilterCollection filters) : base(false, filters)
        {
        }

        public override void AddItem(IVsphereDatacenter item)
        {
            // A null filter collection admits every datacenter; otherwise all criteria must match.
            if (Filters == null || IncludeItem(item))
                Items.Add(new DatacenterAd(item));
        }


        protected override string ItemName(IVsphereDatacenter item)
        {
            return item.Name;
        }
    }
}
