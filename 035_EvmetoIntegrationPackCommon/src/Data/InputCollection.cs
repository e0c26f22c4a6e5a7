/*
 * Wraps one string-keyed dictionary of runtime values so it can serve both as a general dictionary
 * and as an IInputCollection. Most members forward to that inner dictionary. Reading a missing key
 * through the indexer returns the shared NullRuntimeValue instead of throwing. The pair-based
 * Contains and Remove compare only the key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Common.Data
{
    public class InputCollection : IDictionary<string, IRuntimeValue>, IInputCollection
    {
        private Dictionary<string, IRuntimeValue> _inputs;

        public InputCollection(IEnumerable<KeyValuePair<string, IRuntimeValue>> values)
        {
            // ToDictionary throws on a duplicate key, so the supplied names must be unique.
            _inputs = values.ToDictionary(x => x.Key, x => x.Value);
        }

        public InputCollection()
        {
            _inputs = new Dictionary<string, IRuntimeValue>();
        }

        /// <summary>
        /// Keeps the passed dictionary itself, so later changes made through either reference show
        /// in both.
        /// </summary>
        public InputCollection(Dictionary<string, IRuntimeValue> inputs)
        {
            _inputs = inputs;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<KeyValuePair<string, IRuntimeValue>> GetEnumerator()
        {
            return _inputs.GetEnumerator();
        }

        public void Add(KeyValuePair<string, IRuntimeValue> item)
        {
            _inputs.Add(item.Key, item.Value);
        }

        public void Clear()
        {
            _inputs.Clear();
        }

        /// <summary>
        /// Only the key is checked; a pair with the same name but a different value still counts as
        /// contained.
        /// </summary>
        public bool Contains(KeyValuePair<string, IRuntimeValue> item)
        {
            return ContainsKey(item.Key);
        }

        public void CopyTo(KeyValuePair<string, IRuntimeValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, IRuntimeValue>>)_inputs).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes the entry by key even when its stored value differs from item.Value.
        /// </summary>
        public bool Remove(KeyValuePair<string, IRuntimeValue> item)
        {
            return Remove(item.Key);
        }

        public int Count => _inputs.Count;

        public bool IsReadOnly => false;

        public bool ContainsKey(string key)
        {
            return _inputs.ContainsKey(key);
        }

        public void Add(string key, IRuntimeValue value)
        {
            _inputs.Add(key, value);
        }

        public bool Remove(string key)
        {
            return _inputs.Remove(key);
        }

        public bool TryGetValue(string key, out IRuntimeValue value)
        {
            return _inputs.TryGetValue(key, out value);
        }

        public IRuntimeValue this[string key]
        {
            get
            {
                IRuntimeValue value;

                // An absent key yields NullRuntimeValue, whose conversions return type defaults;
                // for example, AsInt32 on a missing input gives 0 rather than a
                // KeyNotFoundException.
                if (!_inputs.TryGetValue(key, out value))
                    return NullRuntimeValue.Instance;

                return value;
            }
            // Adds or overwrites, whereas Add throws when the key already exists.
            set { _inputs[key] = value; }
        }

        public ICollection<string> Keys => _inputs.Keys;

        public ICollection<IRuntimeValue> Values => _inputs.Values;

        bool IInputCollection.Contains(string name)
        {
            return ContainsKey(name);
        }

        IEnumerable<string> IInputCollection.Names => Keys;
    }
}
