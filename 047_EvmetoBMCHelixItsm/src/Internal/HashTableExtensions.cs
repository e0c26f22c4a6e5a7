/*
 * Gives Hashtable dictionary-style lookups: TryGetValue reports whether a key exists and hands
 * back its value, and GetValueOrDefault builds on it to return null for missing keys. Both throw
 * on a null table or key.
 */
using System;
using System.Collections;

namespace Evmeto.BMC.Helix.Itsm.Internal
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

            // A key stored with a null value and an absent key both return null here.
            if (!TryGetValue(hashtable, key, out var value))
            {
                return null;
            }

            return value;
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

            // ContainsKey separates a stored null from an absent key, which the indexer alone
            // cannot do because it returns null for both.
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
