/*
 * Turns a Hashtable of named values into a string-keyed dictionary, converting each entry through
 * RuntimeValueConverter.ToRuntimeInput with the given mapper and input list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Evmeto.DalnoVik.Commands;
using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationLibrary.DalnoVik.Data;

namespace Evmeto.DalnoVik.Extensions
{
    public static class DictionaryExtensions
    {
        public static Dictionary<string, object> ToDalnoVikValues(this Hashtable values, DalnoVikInputValueMapperIm evMapper, IList<InputInfo> inputs)
        {
            // The hard cast throws InvalidCastException on any non-string key.
            return values.Cast<DictionaryEntry>().ToDictionary(kvp => (string)kvp.Key, kvp => ToDalnoVikValue(kvp, evMapper, inputs));
        }

        private static object ToDalnoVikValue(DictionaryEntry kvp, DalnoVikInputValueMapperIm evMapper, IList<InputInfo> inputs)
        {
            string key = kvp.Key as string;
            object value = kvp.Value;

            return RuntimeValueConverter.ToRuntimeInput(key, value, evMapper, inputs);
        }
    }
}
