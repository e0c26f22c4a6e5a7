/*
 * Returns the JsonPropertyName of the public property with the given name. It falls back to the
 * name itself when no such property exists or the property has no such attribute.
 */
using System;
using System.Reflection;
using System.Text.Json.Serialization;

namespace Evmeto.HaloItsm.Discovery
{
    internal static class TypeExtensions
    {
        public static string GetJsonName(this Type source, string name)
        {
            var prop = source.GetProperty(name);

            if(null == prop)
            {
                return name;
            }

            var jsonName = prop.GetCustomAttribute<JsonPropertyNameAttribute>();

            if(jsonName != null )
            {
                return jsonName.Name;
            }

            return name;
        }

    }
}
