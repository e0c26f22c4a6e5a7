/*
 * Adds every virtual disk as VirtualDiskAd unfiltered. base(true) defers filtering to the
 * response. ItemName throws, so IncludeItem cannot match disks by name.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using System;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class VirtualDiskPublisher : CollectionPublisher<IVsphereVirtualDisk>
    {
        public VirtualDiskPublisher() : base(true)
        {
        }

        public override void AddItem(IVsphereVirtualDisk item)
        {
            Items.Add(new VirtualDiskAd(item));
        }

        protected override string ItemName(IVsphereVirtualDisk item)
        {
            throw new NotSupportedException();
        }
    }
}
