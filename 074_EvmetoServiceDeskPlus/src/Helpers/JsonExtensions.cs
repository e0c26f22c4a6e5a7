/*
 * Reads a typed value from a JObject property, either throwing a caller-built exception or
 * returning a default when the key is absent.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Evmeto.ServiceDeskPlus.Helpers
{
    internal static class JsonExtensions
    {
        public static T ValueOrThrow<T>(this JObject source, string key, Func<Exception> func)
        {
            // The factory runs only when the key is missing; a property that is present with a
            // JSON null value is not treated as missing.
            return (source[key] ?? throw func()).Value<T>();
        }

        public static T ValueOrDefault<T>(this JObject source, string key, T defaultValue = default)
        {
            var token = source[key];
            return token == null ? defaultValue : token.Value<T>();
        }
    }
}
