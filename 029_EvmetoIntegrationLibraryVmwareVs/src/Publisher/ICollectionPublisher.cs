/*
 * Receives items one at a time through AddItem; contravariant in T.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher
{
    public interface ICollectionPublisher<in T>
    {
        void AddItem(T item);
    }
}
