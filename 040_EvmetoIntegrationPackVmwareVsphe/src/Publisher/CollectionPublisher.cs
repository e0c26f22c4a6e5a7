/*
 * Collects items into a per-instance list and publishes them as activity output followed by a
 * "Count" value. Subclasses decide in AddItem whether an item enters the list, usually through
 * IncludeItem. Alternatively, a true withFiltering flag sends publication through the response's
 * own filtering. Items must be added before Publish runs, because Publish reads the list as it
 * stands then.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public abstract class CollectionPublisher<T> : IPublisher, ICollectionPublisher<T>
    {
        public ICollection<T> Items { get; } = new List<T>();

        public abstract void AddItem(T item);
        protected abstract string ItemName(T item);

        protected CollectionPublisher(bool withFiltering)
        {
            WithFiltering = withFiltering;
            Filters = null;
        }

        protected CollectionPublisher(bool withFiltering, IFilterCollection filters)
        {
            WithFiltering = withFiltering;
            Filters = filters;
        }

        protected bool WithFiltering { get; }

        protected IFilterCollection Filters { get; }

        private int PublishItems(IActivityResponse response, bool withFiltering)
        {
            // The count returned by PublishRange becomes "Count", so with response-side filtering
            // it can be lower than Items.Count.
            if (!withFiltering) return response.PublishRange(Items);
            return response.WithFiltering().PublishRange(Items);
        }

        public virtual void Publish(IActivityResponse response)
        {
            var itemsPublished = PublishItems(response, WithFiltering);
            response.Publish("Count", itemsPublished);
        }

        /// <summary>
        /// Every criterion must match. The &amp;&amp; stops calling ItemMatches after the first
        /// failure. An empty collection gives true. Callers check Filters for null first.
        /// </summary>
        protected bool IncludeItem(T item)
        {
            var include = true;
            foreach (var filter in Filters)
            {
                include = include && ItemMatches(item, filter);
            }

            return include;
        }

        protected virtual bool ItemMatches(T item, IFilterCriteria filter)
        {
            // Criteria named anything other than "Name" count as matched here, so a subclass must
            // override this method to honour them.
            if (filter.Name != "Name") return true;
            return filter.Matches(ItemName(item));
        }
    }
}
