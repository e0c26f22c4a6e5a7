using System;
using System.Collections.Generic;

namespace Evmeto.HaloItsm.Internal
{
    /// <summary>
    /// Extension methods that apply to dictionaries.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Gets an item from the give <paramref name="source"/> dictionary; if it does not exist, adds
        /// it using <paramref name="valueFactory"/>.
        /// </summary>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key, Func<TKey, TValue> valueFactory)
        {
            if (source.TryGetValue(key, out var value))
            {
                return value;
            }

            // The factory runs before the key exists, so if it throws nothing is added.
            value = valueFactory(key);
            source[key] = value;

            return value;
        }
    }
}
