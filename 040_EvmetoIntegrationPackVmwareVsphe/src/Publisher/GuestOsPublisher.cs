/*
 * Adds every guest OS as GuestOsAd and relies on response-side filtering from base(true). Its name
 * for matching is FullName rather than Name.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class GuestOsPublisher : CollectionPublisher<IVsphereGuestOs>
    {
        public GuestOsPublisher() : base(true)
        {
        }

        public override void AddItem(IVsphereGuestOs item)
        {
            Items.Add(new GuestOsAd(item));
        }

        protected override string ItemName(IVsphereGuestOs item)
        {
            return item.FullName;
        }
    }
}
