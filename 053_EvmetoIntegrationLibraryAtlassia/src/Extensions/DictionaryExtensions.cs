/*
 * Copies every entry of a non-generic Hashtable into a new typed Dictionary, casting each key to K
 * and each value to V; an entry of another type throws InvalidCastException.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Extensions
{
    public static class DictionaryExtensions
    {
        public static Dictionary<K, V> ToDictionary<K, V>(this Hashtable table)
        {
            return table
              .Cast<DictionaryEntry>()
              .ToDictionary(kvp => (K)kvp.Key,
                            kvp => (V)kvp.Value);
        }
    }
}
