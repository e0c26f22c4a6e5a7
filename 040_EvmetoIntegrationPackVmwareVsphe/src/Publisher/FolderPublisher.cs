/*
 * Adds every folder as FolderAd without checking filters. base(true) leaves filtering to the
 * response during Publish. ItemName is reached only through IncludeItem, which this class never
 * calls.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class FolderPublisher : CollectionPublisher<IVsphereFolder>
    {
        public FolderPublisher() : base(true)
        {
        }

        public override void AddItem(IVsphereFolder item)
        {
            Items.Add(new FolderAd(item));
        }

        protected override string ItemName(IVsphereFolder item)
        {
            return item.Name;
        }
    }
}
