/*
 * Copies a Hashtable into a string-keyed dictionary, using each key's ToString text as the new
 * key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.ServiceDeskPlus.Helpers
{
    public static class MoreHashtableExtensions
    {
        public static IDictionary<string, object> ToDictionary(this Hashtable hashtable)
        {
            if (hashtable == null)
            {
                throw new ArgumentNullException();
            }

            // Two keys with the same text, such as 1 and "1", make ToDictionary throw
            // ArgumentException.
            return hashtable.Cast<DictionaryEntry>()
                .ToDictionary(x => x.Key.ToString(), x => x.Value);
        }
    }
}
