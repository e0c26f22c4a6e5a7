/*
 * Collects networks as NetworkAd, applying the constructor's filters at add time. Any criterion
 * other than "Name" is treated as matched by the base rule.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class NetworkPublisher : CollectionPublisher<IVsphereNetwork>
    {
        public NetworkPublisher(IFilterCollection filters) : base(false, filters)
        {
        }

        public override void AddItem(IVsphereNetwork item)
        {
            if (Filters == null || IncludeItem(item))
                Items.Add(new NetworkAd(item));
        }

        protected override string ItemName(IVsphereNetwork item)
        {
            return item.Name;
        }
    }
}
