/*
 * Copies a Hashtable into a string-keyed dictionary, unwrapping PSObject values through
 * RuntimeValueConverter. Each key is cast to string, so a key of any other type throws
 * InvalidCastException.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Salesforce.Extensions
{
    public static class DictionaryExtensions
    {
        public static Dictionary<string, object> ToRuntimeDictionary(this Hashtable hashtable)
        {
            return hashtable
                .Cast<DictionaryEntry>()
                .ToDictionary(
                    kvp => (string)kvp.Key,
                    kvp => RuntimeValueConverter.ToRuntimeInputValue(kvp.Value));
        }
    }
}
