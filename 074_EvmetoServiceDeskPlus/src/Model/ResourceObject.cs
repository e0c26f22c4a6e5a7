/*
 * Holds a ServiceDesk Plus resource as a case-insensitive property bag that can be used both
 * through dynamic member access and as a dictionary. Dynamic reads and writes, the explicit
 * IDictionary members and the Id property all work on the same _properties map, with Id stored
 * under the key id. Both constructors leave the object with a non-empty id. Later writes through
 * the setter, dynamic members or the dictionary can still replace that id. When a dynamic read
 * finds a nested dictionary that carries an id, it hands back a new ResourceObject built from that
 * id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Newtonsoft.Json;

namespace Evmeto.ServiceDeskPlus.Model
{
    internal class ResourceObject : DynamicObject, IDictionary<string, object>
    {
        /// <summary>
        /// Keys compare without regard to case, so "ID", "Id" and "id" all reach the same entry.
        /// </summary>
        private readonly IDictionary<string, object> _properties;

        public ResourceObject(string id)
        {
            // The map must exist before Id is assigned, because the Id setter writes into it.
            _properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            Id = Ensure.String.IsNotNullOrEmpty(id, nameof(id));
        }

        internal ResourceObject(IDictionary<string, object> source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            // The source entries are copied into a new case-insensitive map, so adding or removing
            // keys in source later does not affect this object. A source holding two keys that
            // differ only by case makes this copy throw ArgumentException.
            _properties = new Dictionary<string, object>(source, StringComparer.OrdinalIgnoreCase);
            // The id check runs after copying, so a source key spelled "ID" or "Id" also satisfies
            // it.
            if (Id.IsNullOrEmpty())
            {
                throw new ArgumentException("Source does not have and 'id' property.");
            }
        }

        [JsonProperty("id")]
        public string Id
        {
            // The cast throws InvalidCastException when the stored id is not a string.
            get => (string)_properties.GetValueOrDefault("id");
            set => _properties["id"] = value;
        }

        public ResourceReference ToReference()
        {
            // Name is matched case-insensitively. A stored name that is not a string makes the
            // cast throw.
            return _properties.TryGetValue("Name", out var name)
                ? new ResourceReference(Id, (string)name)
                : new ResourceReference(Id);
        }

        /// <summary>
        /// Returning false for an unknown member lets the runtime binder raise its usual
        /// missing-member error.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            Ensure.Any.IsNotNull(binder, nameof(binder));

            if (!_properties.TryGetValue(binder.Name, out result))
            {
                return false;
            }

            if (!(result is IDictionary<string, object> dictionary))
            {
                return true;
            }

            // A nested dictionary with an id becomes a ResourceObject holding only that id, so its
            // other entries are dropped. For example, {id: "5", name: "High"} yields an object
            // whose only entry is id "5". A nested dictionary without an id is returned as-is.
            if (dictionary.TryGetValue("id", out var id))
            {
                result = new ResourceObject((string)id);
            }

            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            Ensure.Any.IsNotNull(binder, nameof(binder));

            // Setting a member adds or overwrites the entry; setting a member named id changes Id
            // directly.
            _properties[binder.Name] = value;
            return true;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            // Keys are listed with the casing of their first insertion.
            return _properties.Keys;
        }

        #region IDictionary Implementation

        /// <summary>
        /// These members are explicit, so they are reachable only through an IDictionary or
        /// ICollection reference, and each forwards to _properties.
        /// </summary>
        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
        {
            _properties.Add(item);
        }

        void ICollection<KeyValuePair<string, object>>.Clear()
        {
            _properties.Clear();
        }

        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
        {
            return _properties.Contains(item);
        }

        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            _properties.CopyTo(array, arrayIndex);
        }

        int ICollection<KeyValuePair<string, object>>.Count => _properties.Count;

        bool ICollection<KeyValuePair<string, object>>.IsReadOnly => _properties.IsReadOnly;

        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
        {
            return _properties.Remove(item);
        }

        void IDictionary<string, object>.Add(string key, object value)
        {
            _properties.Add(key, value);
        }

        bool IDictionary<string, object>.ContainsKey(string key)
        {
            return _properties.ContainsKey(key);
        }

        object IDictionary<string, object>.this[string key]
        {
            get => _properties[key];
            set => _properties[key] = value;
        }

        ICollection<string> IDictionary<string, object>.Keys => _properties.Keys;

        bool IDictionary<string, object>.Remove(string key)
        {
            return _properties.Remove(key);
        }

        bool IDictionary<string, object>.TryGetValue(string key, out object value)
        {
            return _properties.TryGetValue(key, out value);
        }

        ICollection<object> IDictionary<string, object>.Values => _properties.Values;

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _properties.GetEnumerator();
        }

        IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.
            GetEnumerator()
        {
            return _properties.GetEnumerator();
        }

        #endregion
    }
}
