/*
 * Copies a Hashtable into a typed Dictionary by casting every key and value, so an entry of a
 * mismatched type makes the cast throw.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Zendesk.Extensions
{
    public static class DictionaryExtensions
    {
        public static Dictionary<K, V> ToDictionary<K, V>(this Hashtable table)
        {
            return table.Cast<DictionaryEntry>()
                .ToDictionary(kvp => (K)kvp.Key,
                    kvp => (V)kvp.Value);
        }
    }
}
