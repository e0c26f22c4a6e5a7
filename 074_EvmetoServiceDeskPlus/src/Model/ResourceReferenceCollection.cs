using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Represents a collection of <seealso cref="ResourceReferenceMap" />
    /// </summary>
    /// <seealso cref="System.Collections.Generic.ICollection{T}" />
    internal sealed class ResourceReferenceCollection : ICollection<ResourceReferenceMap>, IReadOnlyCollection<ResourceReferenceMap>
    {
        private readonly IDictionary<ResourceType, ResourceReferenceMap> _items;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceReferenceCollection" /> class.
        /// </summary>
        public ResourceReferenceCollection()
        {
            _items = new Dictionary<ResourceType, ResourceReferenceMap>();
        }

        /// <summary>
        /// Gets the references with the specified resource type.
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        /// <returns>The references.</returns>
        public IEnumerable<ResourceReference> this[ResourceType resourceType]
        {
            get { return GetReferences(resourceType); }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region ICollection
        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<ResourceReferenceMap> GetEnumerator()
        {
            return _items.Values.GetEnumerator();
        }

        /// <summary>
        /// Adds the specified item to the collection
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(ResourceReferenceMap item)
        {
            _ = EnsureThat.Ensure.Any.IsNotNull(item);

            // This replaces the whole map for the type; it does not merge it with the existing
            // one.
            _items[item.ResourceType] = item;
        }

        /// <summary>
        /// Removes all items from the <see cref="ICollection{T}" />.
        /// </summary>
        public void Clear()
        {
            _items.Clear();
        }

        /// <summary>
        /// Determines whether the <see cref="ICollection{T}" /> contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="ICollection{T}" />.</param>
        /// <returns>
        /// true if <paramref name="item" /> is found in the <see cref="ICollection{T}" />; otherwise, false.
        /// </returns>
        public bool Contains(ResourceReferenceMap item)
        {
            return _items.Values.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the <see cref="ICollection{T}" /> to an <see cref="Array" />, starting at a particular <see cref="Array" /> index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="Array" /> that is the destination of the elements copied from <see cref="ICollection{T}" />. The <see cref="Array" /> must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in <paramref name="array" /> at which copying begins.</param>
        public void CopyTo(ResourceReferenceMap[] array, int arrayIndex)
        {
            var values = _items.Values.ToArray();
            // Copies Count elements, so the array must have room from arrayIndex onwards. For
            // example, with 3 maps and arrayIndex 2, the array needs a length of at least 5.
            System.Array.Copy(values, 0, array, arrayIndex, Count);
        }

        /// <summary>
        /// Removing items is not supported by this collection.
        /// </summary>
        /// <param name="item">The object to remove from the <see cref="ICollection{T}" />.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="NotSupportedException">Always.</exception>
        public bool Remove(ResourceReferenceMap item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="ICollection{T}" />.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="ICollection{T}" /> is read-only.
        /// </summary>
        /// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
        public bool IsReadOnly { get; }
        #endregion ICollection

        /// <summary>
        /// Adds the specified request template.
        /// </summary>
        /// <param name="item">The request template.</param>
        public void Add(RequestTemplate item)
        {
            // Templates are stored under the RequestTemplate resource type, keyed by their Id.
            Add(ResourceTypes.RequestTemplate, item.Id, item.Name);
        }

        /// <summary>
        /// Adds an item to the reference collection
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        /// <param name="id">The ID.</param>
        /// <param name="name">The name.</param>
        /// <exception cref="ArgumentNullException">resourceType, id, name</exception>
        public void Add(ResourceType resourceType, string id, string name)
        {
            Add(resourceType, new ResourceReference(id, name));
        }

        /// <summary>
        /// Adds the specified resource type. If a reference already exists, it will be replaced.
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        /// <param name="reference">The reference.</param>
        public void Add(ResourceType resourceType, ResourceReference reference)
        {
            _ = EnsureThat.Ensure.Any.IsNotNull(reference);

            if (!_items.TryGetValue(resourceType, out var itemType))
            {
                itemType = new ResourceReferenceMap(resourceType);
                _items[resourceType] = itemType;
            }

            itemType[reference.Id] = reference;
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="items">The request templates.</param>
        /// <exception cref="ArgumentNullException">items</exception>
        public void AddRange(IEnumerable<RequestTemplate> items)
        {
            _ = EnsureThat.Ensure.Any.IsNotNull(items);

            AddRange(ResourceTypes.RequestTemplate, items.Select(x => new ResourceReference(x.Id, x.Name)));
        }

        /// <summary>
        /// Adds the maps read back from a saved configuration; a map replaces the one of its type.
        /// </summary>
        public void AddRange(IEnumerable<ResourceReferenceMap> items)
        {
            foreach (var map in EnsureThat.Ensure.Any.IsNotNull(items))
            {
                Add(map);
            }
        }

        /// <summary>
        /// Adds a range of values to the specific resource type
        /// </summary>
        /// <param name="items">The values.</param>
        /// <exception cref="ArgumentNullException">items</exception>
        public void AddRange(IEnumerable<KeyValuePair<string, IEnumerable<ResourceReference>>> items)
        {
            var pairs = EnsureThat.Ensure.Any.IsNotNull(items);

            foreach (var (key, references) in pairs)
            {
                // Each key is a resource type name. An unknown name throws a
                // ServiceDeskPlusException before its references are added, so pairs processed
                // earlier stay added.
                AddRange(key, references!);
            }
        }

        /// <summary>
        /// Adds a range of values to the specific resource type
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="items">The items.</param>
        /// <exception cref="ArgumentNullException">resourceType, items</exception>
        public void AddRange(string name, IEnumerable<ResourceReference> items)
        {
            var resourceType = ResourceTypes.Lookup(name) ?? throw ResourceTypeNotFoundException(name);

            AddRange(resourceType, items);
        }

        /// <summary>
        /// Adds a range of values to the specific resource type
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        /// <param name="items">The item.</param>
        /// <exception cref="ArgumentNullException">resourceType, items</exception>
        public void AddRange(ResourceType resourceType, IEnumerable<ResourceReference> items)
        {
            var references = EnsureThat.Ensure.Any.IsNotNull(items);

            foreach (var reference in references)
            {
                Add(resourceType, reference);
            }
        }

        /// <summary>
        /// Returns an empty sequence for an unknown type, never null. For a known type it returns
        /// the live values of the map, not a copy.
        /// </summary>
        public IEnumerable<ResourceReference> GetReferences(ResourceType resourceType)
        {
            if (!_items.TryGetValue(resourceType, out var references))
            {
                return Array.Empty<ResourceReference>();
            }

            return references.References;
        }

        /// <summary>
        /// Tries to get a reference by resource type and id or name
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        /// <param name="idOrName">Identifier or name of the resource</param>
        /// <param name="result"></param>
        /// <returns>ResourceReference.</returns>
        /// <exception cref="System.ArgumentNullException">resourceType, idOrName</exception>
        public bool TryGetReference(ResourceType resourceType, string idOrName, out ResourceReference result)
        {
            _ = EnsureThat.Ensure.Any.IsNotNull(resourceType);
            _ = EnsureThat.Ensure.String.IsNotNullOrEmpty(idOrName);

            // An unknown resource type yields false rather than an exception.
            if (_items.TryGetValue(resourceType, out var refs))
            {
                return refs.TryGetReference(idOrName, out result);
            }

            result = default;
            return false;
        }

        private static Exception ResourceTypeNotFoundException(string name)
        {
            return new Exceptions.ServiceDeskPlusException($"The resource type {name} is not valid.");
        }
    }
}
