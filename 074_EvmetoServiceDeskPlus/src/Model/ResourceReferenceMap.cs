using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.ServiceDeskPlus.Exceptions;
using Newtonsoft.Json;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Represents a mapping between resource IDs and their reference.
    /// </summary>
    [JsonConverter(typeof(ResourceReferenceMapConverter))]
    internal sealed class ResourceReferenceMap : ICollection<ResourceReference>
    {
        private readonly Dictionary<string, ResourceReference> _idMap = new();
        private readonly Dictionary<string, ResourceReference> _nameMap = new();

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceReferenceMap" /> class.
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        public ResourceReferenceMap(ResourceType resourceType)
        {
            ResourceType = EnsureThat.Ensure.Any
                .IsNotNull(resourceType);
        }

        /// <summary>
        /// Gets the <see cref="ResourceReference"/> with the specified identifier or name.
        /// </summary>
        /// <param name="idOrName">The identifier or name.</param>
        /// <returns>ResourceReference.</returns>
        /// <exception cref="ServiceDeskPlusException"></exception>
        public ResourceReference this[string idOrName]
        {
            get => TryGetReference(idOrName, out var result)
                ? result!
                : throw ReferenceNotFoundException(idOrName);

            // The key passed to the setter is ignored; the value is stored under its own Id and
            // Name.
            set
            {
                Add(value);
            }
        }

        public ICollection<ResourceReference> References => _idMap.Values;

        public ResourceType ResourceType { get; }

        /// <summary>
        /// Adds a range of values to the specific resource type
        /// </summary>
        /// <param name="items">The value.</param>
        /// <exception cref="System.ArgumentNullException">items</exception>
        public void AddRange(IEnumerable<ResourceReference> items)
        {
            var values = EnsureThat.Ensure.Any.IsNotNull(items);

            foreach (var reference in values)
            {
                Add(reference);
            }
        }

        /// <summary>
        /// Adds an item to the reference collection
        /// </summary>
        /// <param name="item">The value.</param>
        public void Add(ResourceReference item)
        {
            _ = EnsureThat.Ensure.Any.IsNotNull(item);

            // A later reference with the same Id or Name overwrites the index entry. If two
            // references share a name but have different ids, both stay in the Id index, but only
            // the last one can be found by name.
            _idMap[item.Id] = item;
            _nameMap[item.Name] = item;
        }

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        public void Clear()
        {
            _idMap.Clear();
            _nameMap.Clear();
        }

        /// <summary>
        /// Determines whether an item is in the collection.
        /// </summary>
        /// <param name="item">The item</param>
        /// <returns>
        ///   <c>true</c> if [contains] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">nameof(item)</exception>
        public bool Contains(ResourceReference item)
        {
            var value = EnsureThat.Ensure.Any.IsNotNull(item);

            // Membership is decided by Id alone, not by reference identity.
            return _idMap.ContainsKey(value.Id);
        }

        /// <summary>
        /// Copies the elements of the <see cref="T:System.Collections.Generic.IEnumerable`1" /> to an
        /// <see cref="T:System.Array" />, starting at a specified array index.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional <see cref="T:System.Array" />that is the
        /// destination of the elements copied from
        /// <see cref="T:System.Collections.Generic.IEnumerable`1" />. The <see cref="T:System.Array" /> must have zero-based
        /// indexing.
        /// </param>
        /// <param name="arrayIndex">The zero-based index in <paramref name="array" /> at which copying begins.</param>
        public void CopyTo(ResourceReference[] array, int arrayIndex)
        {
            var values = _idMap.Values.ToArray();
            System.Array.Copy(values, 0, array, arrayIndex, Count);
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1" />
        /// .
        /// </summary>
        /// <returns>The number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1" />.</returns>
        public int Count
        {
            get { return _idMap.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only.
        /// </summary>
        /// <returns>true if the <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only; otherwise, false.</returns>
        public bool IsReadOnly { get; }

        /// <summary>
        /// Removing items is not supported by this collection.
        /// </summary>
        /// <param name="item">The object to remove from the <see cref="T:System.Collections.Generic.ICollection`1" />.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="NotSupportedException">Always.</exception>
        public bool Remove(ResourceReference item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<ResourceReference> GetEnumerator()
        {
            return _idMap.Values.GetEnumerator();
        }

        /// <summary>
        /// Tries to get a reference to the resource of this type with the specified ID or name
        /// </summary>
        /// <param name="idOrName">The identifier.</param>
        /// <returns>ResourceReference.</returns>
        public bool TryGetReference(string idOrName, out ResourceReference result)
        {
            _ = EnsureThat.Ensure.String.IsNotNullOrEmpty(idOrName);

            // Ids are checked before names, so a name that equals another reference's Id resolves
            // to the reference with that Id.
            return _idMap.TryGetValue(idOrName, out result) || _nameMap.TryGetValue(idOrName, out result);
        }

        private Exception ReferenceNotFoundException(string idOrName)
        {
            return new ServiceDeskPlusException($"Could not find a {ResourceType} reference with the ID or name '{idOrName}'");
        }
    }
}
