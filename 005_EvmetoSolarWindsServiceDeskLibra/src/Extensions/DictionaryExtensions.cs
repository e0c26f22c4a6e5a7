/*
 * Typed lookups on string-keyed dictionaries built from deserialized JSON. Each lookup succeeds
 * only when the key exists and the value's runtime type matches. Otherwise it returns false and
 * sets the out value to 0, false or null. No conversion is done, so an int, a double or a numeric
 * string never satisfies TryGetLongValue.
 */
using RestSharp;
using System.Collections.Generic;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Extensions
{
    public static class DictionaryExtensions
    {
        public static bool TryGetLongValue(this IDictionary<string, object> dictionary, string key, out long longValue)
        {
            // Callers cannot tell a missing key from a mistyped value, because both return false,
            // and a null dictionary throws NullReferenceException from TryGetValue.
            if (dictionary.TryGetValue(key, out var value) && value is long castValue)
            {
                longValue = castValue;
                return true;
            }

            longValue = 0L;
            return false;
        }

        public static bool TryGetBoolValue(this IDictionary<string, object> dictionary, string key, out bool boolValue)
        {
            if (dictionary.TryGetValue(key, out var value) && value is bool castValue)
            {
                boolValue = castValue;
                return true;
            }

            boolValue = false;
            return false;
        }

        public static bool TryGetStringValue(this IDictionary<string, object> dictionary, string key, out string strValue)
        {
            if (dictionary.TryGetValue(key, out var value) && value is string castValue)
            {
                strValue = castValue;
                return true;
            }

            strValue = null;
            return false;
        }

        public static bool TryGetJsonArrayValue(this IDictionary<string, object> dictionary, string key, out JsonArray jsonArray)
        {
            if (dictionary.TryGetValue(key, out var value) && value is JsonArray castValue)
            {
                jsonArray = castValue;
                return true;
            }

            jsonArray = null;
            return false;
        }

        public static bool TryGetDictionaryValue(this IDictionary<string, object> dictionary,
                                                    string key,
                                                    out IDictionary<string, object> dictionaryValue)
        {
            // Any value whose type implements IDictionary<string, object>, such as
            // Dictionary<string, object>, matches, but a key holding null never does.
            if (dictionary.TryGetValue(key, out var value) && value is IDictionary<string, object> castValue)
            {
                dictionaryValue = castValue;
                return true;
            }

            dictionaryValue = null;
            return false;
        }
    }
}
