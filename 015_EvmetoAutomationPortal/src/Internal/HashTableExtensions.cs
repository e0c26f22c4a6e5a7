/*
 * Gives Hashtable a dictionary-style TryGetValue that tells a missing key apart from a key stored
 * with a null value. A missing key returns false, and a null value returns true with a null
 * result. A null table or key throws ArgumentNullException.
 */
using System.Collections;

namespace Evmeto.AutomationPortal.Internal
{
    public static class HashTableExtensions
    {
        public static bool TryGetValue(this Hashtable hashtable, object key, out object result)
        {
            if (hashtable == null)
            {
                throw new System.ArgumentNullException(nameof(hashtable));
            }

            if (key == null)
            {
                throw new System.ArgumentNullException(nameof(key));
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
