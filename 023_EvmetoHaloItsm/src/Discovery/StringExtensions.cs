/*
 * Looks up the JSON name of a property by name. A blank or whitespace name returns an empty string
 * before the type is checked. A null type returns null. Otherwise Type.GetJsonName supplies the
 * result, which falls back to the name itself.
 */
using System;
using System.Text.Json.Serialization;

namespace Evmeto.HaloItsm.Discovery
{
    internal static class StringExtensions
    {
        public static string? GetJsonName<T>(this string? propertyName)
        {
            return propertyName.GetJsonName(typeof(T));
        }

        public static string? GetJsonName(this string? propertyName, Type? sourceType)
        {
            if (string.IsNullOrWhiteSpace(propertyName))
                return string.Empty;

            if (sourceType == null)
                return null;

            return sourceType
                .GetJsonName(propertyName);
        }
    }
}
