/*
 * Collects virtual machines as VmAd when they pass the constructor's filters. Only the "Name"
 * criterion can reject one, and the response then publishes without further filtering.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class VmPublisher : CollectionPublisher<IVsphereVm>
    {
        public VmPublisher(IFilterCollection filters) : base(false, filters)
        {
        }

        public override void AddItem(IVsphereVm item)
        {
            if (Filters == null || IncludeItem(item))
                Items.Add(new VmAd(item));
        }

        protected override string ItemName(IVsphereVm item)
        {
            return item.Name;
        }
    }
}
