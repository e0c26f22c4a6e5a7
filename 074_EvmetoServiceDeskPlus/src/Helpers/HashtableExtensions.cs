/*
 * Adds dictionary-style lookups to the non-generic Hashtable. GetValueOrDefault relies on
 * TryGetValue, which checks ContainsKey before reading the indexer, and both reject a null table
 * or a null key with ArgumentNullException.
 */
using System;
using System.Collections;
using System.Management.Automation;

namespace Evmeto.ServiceDeskPlus.Helpers
{
    public static class HashTableExtensions
    {
        public static object GetValueOrDefault(this Hashtable hashtable, object key)
        {
            if (hashtable == null)
            {
                throw new ArgumentNullException(nameof(hashtable));
            }

            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // A key stored with a null value and a missing key both come back as null here.
            return !hashtable.TryGetValue(key, out var value) ? null : value;
        }

        public static bool TryGetValue(this Hashtable hashtable, object key, out object result)
        {
            if (hashtable == null)
            {
                throw new ArgumentNullException(nameof(hashtable));
            }

            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (hashtable.ContainsKey(key))
            {
                result = hashtable[key];
                return true;
            }

            result = null;
            return false;
        }
    }
}
