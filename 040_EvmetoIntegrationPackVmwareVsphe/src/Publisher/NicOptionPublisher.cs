/*
 * Wraps every NIC option as NicOptionAd and leaves filtering to the response through base(true).
 * ItemName throws, so name-based matching cannot be applied to these items.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using System;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class NicOptionPublisher : CollectionPublisher<IVsphereNicOption>
    {
        public NicOptionPublisher() : base(true)
        {
        }

        public override void AddItem(IVsphereNicOption item)
        {
            Items.Add(new NicOptionAd(item));
        }

        protected override string ItemName(IVsphereNicOption item)
        {
            throw new NotSupportedException();
        }
    }
}
