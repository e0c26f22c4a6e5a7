/*
 * Small generic helpers for dictionaries: typed copying of a Hashtable, get-or-add, conversion to
 * a PowerShell PSObject, and lookup that throws a caller-chosen exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Atlassian.Jira.Core.Internal
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Every key and value is cast directly, so any entry of the wrong type throws
        /// InvalidCastException.
        /// </summary>
        public static Dictionary<K, V> ToDictionary<K, V>(this Hashtable table)
        {
            return table
                .Cast<DictionaryEntry>()
                .ToDictionary(kvp => (K)kvp.Key, kvp => (V)kvp.Value);
        }

        /// <summary>
        /// The factory runs only on a miss. Its result is stored, so later calls for the same key
        /// return it without calling the factory.
        /// </summary>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key,
            Func<TKey, TValue> valueFactory)
        {
            if (source.TryGetValue(key, out TValue result))
            {
                return result;
            }

            result = valueFactory(key);
            source[key] = result;
            return result;
        }

        public static PSObject ToPsObject(this IDictionary<string, object> source)
        {
            var retVal = new PSObject();

            // Each entry becomes a note property with the same name and value.
            foreach (var (propName, value) in source)
            {
                retVal.Properties.Add(new PSNoteProperty(propName, value));
            }

            return retVal;
        }

        /// <summary>
        /// The exception is built only when the key is missing.
        /// </summary>
        public static TValue GetValueOrThrow<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<Exception> exceptionFactory)
        {
            if (!dictionary.TryGetValue(key, out var value))
            {
                throw exceptionFactory();
            }
            return value;
        }
    }
}
