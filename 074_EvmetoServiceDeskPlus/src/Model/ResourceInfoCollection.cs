/*
 * Holds one ResourceInfo per resource type, keyed by the type's TypeName in a SortedDictionary, so
 * enumeration and CopyTo run in key order. Items are found by ResourceType; the indexer throws an
 * invalid-resource-type exception when the type is absent, while TryGetResourceInfo just reports
 * false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.ServiceDeskPlus.Exceptions;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// The resource info collection
    /// </summary>
    /// <seealso cref="Evmeto.ServiceDeskPlus.Model.ResourceInfo" />
    internal sealed class ResourceInfoCollection : ICollection<ResourceInfo>, IEnumerable<ResourceInfo>, IEnumerable
    {
        private readonly IDictionary<string, ResourceInfo> _items = new SortedDictionary<string, ResourceInfo>();

        public ResourceInfoCollection()
        {
        }

        public ResourceInfoCollection(IEnumerable<ResourceInfo> items)
        {
            AddRange(items);
        }

        public ResourceInfo this[ResourceType resourceType]
        {
            get
            {
                // Lookup is by TypeName alone, with no case-ignoring name fallback like the field
                // and template collections have.
                if (!TryGetResourceInfo(resourceType, out ResourceInfo result))
                {
                    throw ExceptionFactory.InvalidResourceTypeException(resourceType);
                }

                return result;
            }
        }

        public void Add(ResourceInfo item)
        {
            Ensure.That(item).IsNotNull();

            // Adding info for a TypeName already present replaces the earlier entry.
            _items[item.ResourceType.TypeName] = item;
        }

        public void Clear()
        {
            _items.Clear();
        }

        public bool Contains(ResourceInfo item)
        {
            Ensure.That(item).IsNotNull();

            // Contains and Remove match on TypeName only, so a different ResourceInfo for the same
            // type counts as present.
            return _items.ContainsKey(item.ResourceType.TypeName);
        }

        public void CopyTo(ResourceInfo[] array, int arrayIndex)
        {
            // Values are copied in key order from arrayIndex onward; the target needs room for
            // Count items.
            Array.Copy(_items.Values.ToArray(), 0, array, arrayIndex, Count);
        }

        public int Count => _items.Count;

        public bool IsReadOnly { get; }

        public bool Remove(ResourceInfo item)
        {
            Ensure.That(item).IsNotNull();

            return _items.Remove(item.ResourceType.TypeName);
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<ResourceInfo> GetEnumerator()
        {
            return _items.Values.GetEnumerator();
        }

        public void AddRange(IEnumerable<ResourceInfo> items)
        {
            Ensure.That(items).IsNotNull();

            foreach (ResourceInfo item in items)
            {
                Add(item);
            }
        }

        public bool TryGetResourceInfo(ResourceType resourceType, out ResourceInfo result)
        {
            // A null type is rejected; two ResourceType objects with the same TypeName find the
            // same entry.
            Ensure.That(resourceType).IsNotNull();

            return _items.TryGetValue(resourceType.TypeName, out result);
        }
    }
}
