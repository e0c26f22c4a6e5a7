/*
 * Holds field descriptions keyed by Name in a SortedDictionary, so enumeration, CopyTo and
 * positional access follow key order under the default string comparer. Lookup goes by Name first
 * and then by DisplayName ignoring case; the string indexer throws KeyNotFoundException when
 * neither matches, while TryGetField reports false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;

namespace Evmeto.ServiceDeskPlus.Model
{
    internal sealed class ResourceFieldCollection : ICollection<ResourceFieldInfo>, IEnumerable<ResourceFieldInfo>, IEnumerable, IReadOnlyCollection<ResourceFieldInfo>
    {
        private readonly IDictionary<string, ResourceFieldInfo> _fields = new SortedDictionary<string, ResourceFieldInfo>();

        public ResourceFieldCollection(IEnumerable<ResourceFieldInfo> items)
        {
            AddRange(items);
        }

        public ResourceFieldCollection()
        {
        }

        /// <summary>
        /// Positional access walks the sorted entries on each call, so index 0 is the field with
        /// the lowest Name, not the first one added.
        /// </summary>
        public ResourceFieldInfo this[int index] => _fields.ElementAt(index).Value;

        public ResourceFieldInfo this[string idOrDisplayName]
        {
            get
            {
                if (!TryGetField(idOrDisplayName, out ResourceFieldInfo result))
                {
                    throw new KeyNotFoundException($"Could not find field with name or id '{idOrDisplayName}'");
                }

                return result;
            }
        }

        public void Add(ResourceFieldInfo item)
        {
            Ensure.That(item).IsNotNull();

            // A field with an existing Name replaces the earlier one, and Contains and Remove
            // likewise compare Name only.
            _fields[item.Name] = item;
        }

        public void Clear()
        {
            _fields.Clear();
        }

        public bool Contains(ResourceFieldInfo item)
        {
            Ensure.That(item).IsNotNull();

            return _fields.ContainsKey(item.Name);
        }

        public void CopyTo(ResourceFieldInfo[] array, int arrayIndex)
        {
            Array.Copy(_fields.Values.ToArray(), 0, array, arrayIndex, Count);
        }

        public int Count => _fields.Count;

        public bool IsReadOnly { get; }

        public bool Remove(ResourceFieldInfo item)
        {
            Ensure.That(item).IsNotNull();

            return _fields.Remove(item.Name);
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<ResourceFieldInfo> GetEnumerator()
        {
            return _fields.Values.GetEnumerator();
        }

        public void AddRange(IEnumerable<ResourceFieldInfo> items)
        {
            Ensure.That(items).IsNotNull();

            foreach (ResourceFieldInfo item in items)
            {
                // Later items sharing a Name overwrite earlier ones, just as Add does.
                _fields[item.Name] = item;
            }
        }

        public bool TryGetField(string name, out ResourceFieldInfo result)
        {
            // A null or empty name is rejected before lookup.
            Ensure.That(name).IsNotNullOrEmpty();

            if (_fields.TryGetValue(name, out result))
            {
                return true;
            }

            // Display-name matching ignores case and returns the first match in Name order; for
            // example "Due date" finds a field whose DisplayName is "Due Date" even if its Name is
            // "due_by_time".
            result = _fields.Values.FirstOrDefault(x => x.DisplayName.Equals(name, StringComparison.OrdinalIgnoreCase));
            return result != null;
        }
    }
}
