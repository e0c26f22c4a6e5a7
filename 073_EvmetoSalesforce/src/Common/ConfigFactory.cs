/*
 * Builds a SalesforceServiceConfig from one of two inputs: discovery properties held in a string
 * dictionary, or a cmdlet Connection hashtable. Both entry points read ServerUrl, ClientId and
 * ClientSecret as required values and SessionTimeoutMinutes as optional. Both then use
 * SetSessionTimeoutMinutes to check the timeout. The string-dictionary path reports missing values
 * with DiscoveryException, and the hashtable path reports them with ConnectionException.
 */
using System.Collections;
using System.Collections.Generic;

using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Salesforce.Common
{
    public class ConfigFactory
    {
        public static SalesforceServiceConfig CreateConfig(IDictionary<string, string> properties)
        {
            return CreateConfig(
                GetRequired("ServerUrl", properties),
                GetRequired("ClientId", properties),
                GetRequired("ClientSecret", properties),
                GetOptional("SessionTimeoutMinutes", properties));
        }

        private static SalesforceServiceConfig CreateConfig(string serverUrl, string clientId, string clientSecret, string sessionTimeoutMinutes)
        {
            var config = new SalesforceServiceConfig
            {
                ServerUrl = serverUrl,
                ClientId = clientId,
                ClientSecret = clientSecret
            };

            // A null or empty timeout leaves SessionTimeoutMinutes unset on the config.
            if (!string.IsNullOrEmpty(sessionTimeoutMinutes))
            {
                SetSessionTimeoutMinutes(config, sessionTimeoutMinutes);
            }

            return config;
        }

        private static string GetRequired(string name, IDictionary<string, string> properties)
        {
            string value;

            // An absent key and an empty value are treated the same way: both raise a
            // DiscoveryException that names the property.
            if (!properties.TryGetValue(name, out value) || value.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredPropertyEx(name);
            }

            return value;
        }

        private static string GetOptional(string name, IDictionary<string, string> properties)
        {
            string value;

            // An absent key yields null, which CreateConfig then skips.
            return properties.TryGetValue(name, out value) ? value : null;
        }

        public static string GetRequired(string name, IDictionary connection)
        {
            if (!connection.Contains(name))
            {
                throw ExceptionFactory.MissingRequiredConnectionFieldEx(name);
            }

            // Values that are not strings are turned into text, so an int 5 becomes "5". A null
            // entry becomes null and fails the check below.
            var value = connection[name]?.ToString();

            if (value.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredConnectionFieldEx(name);
            }

            return value;
        }

        public static object GetOptional(string name, IDictionary properties)
        {
            // Returns the raw object, not text, so the timeout may arrive as a number or as a
            // string.
            return !properties.Contains(name) ? null : properties[name];
        }

        public static SalesforceServiceConfig CreateConfig(IDictionary connection)
        {
            var serverUrl = GetRequired("ServerUrl", connection);
            var clientId = GetRequired("ClientId", connection);
            var clientSecret = GetRequired("ClientSecret", connection);
            var sessionTimeoutMinutes = GetOptional("SessionTimeoutMinutes", connection);

            return CreateConfig(serverUrl, clientId, clientSecret, sessionTimeoutMinutes);
        }

        private static SalesforceServiceConfig CreateConfig(string serverUrl, string clientId, string clientSecret, object sessionTimeoutMinutes)
        {
            var config = new SalesforceServiceConfig
            {
                ServerUrl = serverUrl,
                ClientId = clientId,
                ClientSecret = clientSecret
            };

            // Only null is skipped here. An empty string still goes on to parsing, where it is
            // rejected as invalid.
            if (sessionTimeoutMinutes != null)
            {
                SetSessionTimeoutMinutes(config, sessionTimeoutMinutes);
            }

            return config;
        }

        private static void SetSessionTimeoutMinutes(SalesforceServiceConfig config, object value)
        {
            int minutes;

            // The value's text must parse as a positive int. For example, "30" sets 30 minutes,
            // while "0", "-5" or "abc" throw InvalidPropertyEx.
            if (int.TryParse(value.ToString(), out minutes) && minutes > 0)
            {
                config.SessionTimeoutMinutes = minutes;
            }
            else
            {
                throw ExceptionFactory.InvalidPropertyEx("SessionTimeoutMinutes", value);
            }
        }
    }
}
