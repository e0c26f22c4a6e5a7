/*
 * Dictionary helpers: one copies a non-generic Hashtable into a typed Dictionary by casting each
 * key and value, and one reads a string entry as a bool.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.ServiceNow.Extensions
{
    public static class DictionaryExtensions
    {
        public static Dictionary<K, V> ToDictionary<K, V>(this Hashtable table)
        {
            return table
                .Cast<DictionaryEntry>()
                .ToDictionary(kvp => (K)kvp.Key, kvp => (V)kvp.Value);
        }

        public static bool TryGetBoolValue(this IDictionary<string, string> dictionary, string key, out bool result)
        {
            if (dictionary.TryGetValue(key, out string str))
            {
                // A present key whose text doesn't parse returns false with result false, the same
                // as a missing key.
                return bool.TryParse(str, out result);
            }

            result = false;
            return false;
        }
    }
}
