/*
 * Builds an AzureServiceConfig from one of two sources: a string dictionary of context properties,
 * or a non-generic connection table. Each of the four credential keys is required. Both sources
 * lead into the same string check, which throws EmptyConfigurationFieldEx with the key's name. The
 * object initializer reads SubscriptionId, TenantId, ClientId and ClientSecret in that order, so
 * if several keys are empty, the first one in that order is reported. The bool readers follow the
 * same two-source pattern but apply a default value instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Service;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Azure.Infrastructure.Common
{
    public class ConfigHelper
    {
        public static AzureServiceConfig CreateServiceConfig(IDictionary<string, string> contextProperties)
        {
            return new AzureServiceConfig
            {
                SubscriptionId = RequiredConfigValue("SubscriptionId", contextProperties),
                TenantId = RequiredConfigValue("TenantId", contextProperties),
                ClientId = RequiredConfigValue("ClientId", contextProperties),
                ClientSecret = RequiredConfigValue("ClientSecret", contextProperties),
            };
        }

        /// <summary>
        /// A missing key in a Hashtable reads as null and so ends in the empty-configuration
        /// exception. A present value that is not a string fails the cast with InvalidCastException
        /// instead.
        /// </summary>
        public static AzureServiceConfig CreateServiceConfig(Hashtable connection)
        {
            return new AzureServiceConfig
            {
                SubscriptionId = RequiredConfigValue("SubscriptionId", connection),
                TenantId = RequiredConfigValue("TenantId", connection),
                ClientId = RequiredConfigValue("ClientId", connection),
                ClientSecret = RequiredConfigValue("ClientSecret", connection),
            };
        }


        public static string RequiredConfigValue(string name, IDictionary<string, string> contextProperties)
        {
            string value = contextProperties.GetValueOrDefault(name);
            return RequiredConfigValue(name, value);
        }

        private static string RequiredConfigValue(string name, IDictionary connection)
        {
            var value = (string) connection[name];
            return RequiredConfigValue(name, value);
        }

        private static string RequiredConfigValue(string name, string value)
        {
            // Only null and "" are rejected; a whitespace-only value such as " " passes and is
            // returned unchanged.
            if (String.IsNullOrEmpty(value))
            {
                throw ExceptionFactory.EmptyConfigurationFieldEx(name);
            }

            return value;
        }

        private static bool BoolConfigValue(string name, IDictionary<string, string> contextProperties, bool defaultValue)
        {
            var properties = contextProperties.GetValueOrDefault(name);
            // bool.TryParse accepts "true" or "False" in any letter case, with surrounding
            // whitespace. Null, "yes", "1" or any other text yields defaultValue.
            return bool.TryParse(properties, out bool value)
                ? value
                : defaultValue;
        }

        private static bool BoolConfigValue(string name, IDictionary connection, bool defaultValue)
        {
            // The default applies only when the key is absent. A present value is unboxed as bool,
            // so a stored string "true" throws InvalidCastException rather than parsing.
            if (!connection.Contains(name)) return defaultValue;
            return (bool)connection[name];
        }
    }
}
