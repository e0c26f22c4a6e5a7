/*
 * Adds every device as DeviceAd unfiltered. base(true) hands filtering to the response at publish
 * time. ItemName throws, so name matching through IncludeItem is unavailable here.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using System;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class DevicePublisher : CollectionPublisher<IVsphereDevice>
    {
        public DevicePublisher() : base(true)
        {
        }

        public override void AddItem(IVsphereDevice item)
        {
            Items.Add(new DeviceAd(item));
        }

        protected override string ItemName(IVsphereDevice item)
        {
            throw new NotSupportedException();
        }
    }
}
