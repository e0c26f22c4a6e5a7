/*
 * Reads connection fields and typed properties from a design context, throwing or falling back to
 * defaults when a value is missing.
 */
using System;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Discovery.Internal
{
    public static class DesignContextExtensions
    {
        /// <summary>
        /// Throws only when the key is absent or its value is null. An empty string is returned as
        /// is.
        /// </summary>
        public static string GetMandatoryConnectionField(this IDesignContext source, string name) =>
            source.Properties.GetValueOrDefault(name) ?? throw MissingConnectionFieldException(name);

        public static string GetOptionalConnectionField(this IDesignContext designContext, string name) =>
            designContext.Properties.GetValueOrDefault(name) ?? string.Empty;

        private static Exception MissingConnectionFieldException(string name) =>
            new DiscoveryException($"You must provide a value for the connection field '{name}'");

        public static TValue GetPropertyValueOrDefault<TValue>(this IDesignContext source, string key, TValue defaultValue)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            // An empty string is treated as missing, unlike in GetMandatoryConnectionField.
            if (!source.Properties.TryGetValue(key, out var value) || string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            var type = typeof(TValue);
            // When TValue is object, the value is converted to the default value's runtime type.
            // With a default of false, "True" becomes a boxed bool.
            if (type == typeof(object) && defaultValue != null)
            {
                type = defaultValue.GetType();
            }

            // Nullable targets convert to their underlying type. For int? and "5", this gives int
            // 5, which is then cast to int?.
            var underlyingType = Nullable.GetUnderlyingType(type);
            return (TValue)Convert.ChangeType(value, underlyingType ?? type);
        }
    }
}
