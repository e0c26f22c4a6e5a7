/*
 * Builds an AzureServiceConfig from either the module's string dictionary or a PowerShell
 * hashtable. SubscriptionId, TenantId, ClientId and ClientSecret must all be non-empty. Both paths
 * fetch each key and send it through one null-or-empty check, which throws a configuration error
 * naming the key.
 */
using Evmeto.Azure.Infrastructure.Integration.Service;
using Evmeto.Azure.Monitor.Exceptions;
using Evmeto.IntegrationModule.Common.Extensions;
using System.Collections;
using System.Collections.Generic;

namespace Evmeto.Azure.Monitor.Common
{
    public class ConfigHelper
    {
        public static AzureServiceConfig CreateAzureServiceConfig(IDictionary<string, string> contextProperties)
        {
            // Object initialisers run in order, so when several keys are missing the error names
            // the first one here, e.g. SubscriptionId before TenantId.
            return new AzureServiceConfig
            {
                SubscriptionId = RequiredConfigValue("SubscriptionId", contextProperties),
                TenantId = RequiredConfigValue("TenantId", contextProperties),
                ClientId = RequiredConfigValue("ClientId", contextProperties),
                ClientSecret = RequiredConfigValue("ClientSecret", contextProperties)
            };
        }

        public static AzureServiceConfig CreateAzureServiceConfig(Hashtable connection)
        {
            return new AzureServiceConfig
            {
                SubscriptionId = RequiredConfigValue("SubscriptionId", connection),
                TenantId = RequiredConfigValue("TenantId", connection),
                ClientId = RequiredConfigValue("ClientId", connection),
                ClientSecret = RequiredConfigValue("ClientSecret", connection)
            };
        }

        public static string RequiredConfigValue(string name, IDictionary<string, string> contextProperties)
        {
            string value = contextProperties.GetValueOrDefault(name);
            return RequiredConfigValue(name, value);
        }

        private static string RequiredConfigValue(string name, IDictionary connection)
        {
            // A missing key gives null from the indexer and fails the check below; a value that is
            // present but not a string fails this cast with InvalidCastException.
            string value = (string)connection[name];
            return RequiredConfigValue(name, value);
        }

        private static string RequiredConfigValue(string name, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw ExceptionFactory.EmptyConfigurationFieldEx(name);
            }
            return value;
        }
    }
}
