/*
 * Looks up a key in a string-keyed dictionary and converts the found value to the requested type
 * with one shared ValueConverter from the common library.
 */
using System.Collections.Generic;
using EnsureThat;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.ServiceDeskPlus.Helpers
{
    internal static class MoreDictionaryExtensions
    {
        private static readonly ValueConverter ValueConverter = new ValueConverter();

        public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T result)
        {
            Ensure.Any.IsNotNull(dictionary, nameof(dictionary));
            Ensure.String.IsNotNullOrEmpty(key, nameof(key));

            // A missing key gives default(T) and false; a present key gives true and the converted
            // value, even when that value is null.
            if (dictionary.TryGetValue(key, out var value))
            {
                result = ValueConverter.Convert<T>(value);
                return true;
            }

            result = default(T);
            return false;
        }
    }
}
