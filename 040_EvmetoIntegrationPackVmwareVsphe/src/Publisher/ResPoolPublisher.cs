/*
 * Collects resource pools as ResPoolAd if they pass the constructor's filters. Filtering uses only
 * the "Name" criterion, and no response-side filtering follows.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class ResPoolPublisher : CollectionPublisher<IVsphereResPool>
    {
        public ResPoolPublisher(IFilterCollection filters): base(false, filters)
        {
        }

        public override void AddItem(IVsphereResPool item)
        {
            if (Filters == null || IncludeItem(item))
                Items.Add(new ResPoolAd(item));
        }

        protected override string ItemName(IVsphereResPool item)
        {
            return item.Name;
        }
    }
}
