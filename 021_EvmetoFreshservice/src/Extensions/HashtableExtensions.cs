using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.Freshservice.Extensions
{
    public static class HashtableExtensions
    {
        /// <summary>
        /// The Values hashtable of a cmdlet as the service takes it: string keys, values unwrapped
        /// from PSObject.
        /// </summary>
        public static Dictionary<string, object> ToRuntimeDictionary(this Hashtable hashtable)
        {
            return hashtable.Cast<DictionaryEntry>()
                            .ToDictionary(entry => (string)entry.Key,
                                          entry => entry.Value is PSObject pso ? pso.BaseObject : entry.Value);
        }
    }
}
