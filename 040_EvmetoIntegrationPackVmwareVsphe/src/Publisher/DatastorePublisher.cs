/*
 * Collects datastores as DatastoreAd. Filtering is done in AddItem against the constructor's
 * filters, where only the "Name" criterion can reject an item.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class DatastorePublisher : CollectionPublisher<IVsphereDatastore>
    {
        public DatastorePublisher(IFilterCollection filters) : base(false, filters)
        {
        }

        public override void AddItem(IVsphereDatastore item)
        {
            // With null filters, nothing is rejected.
            if (Filters == null || IncludeItem(item))
                Items.Add(new DatastoreAd(item));
        }


        protected override string ItemName(IVsphereDatastore item)
        {
            return item.Name;
        }
    }
}
