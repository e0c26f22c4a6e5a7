/*
 * Builds a VsphereServiceConfig from connection settings given either as a Hashtable or as a
 * string dictionary, reading the same four keys from both. The server URL, user and password must
 * be present and non-empty, or the build throws the exception from ExceptionFactory naming the
 * missing key. The certificate flag is optional and defaults to false. The sources differ in how
 * that flag is read: the dictionary holds text that is parsed, while the Hashtable must hold a
 * boxed bool.
 */
using System.Collections;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Vmware.Vsphere.Exceptions;

namespace Evmeto.Vmware.Vsphere.Common
{
    public class VsphereConfigHelper
    {
        public static VsphereServiceConfig CreateServiceConfig(Hashtable connection)
        {
            return new VsphereServiceConfig
            {
                ServerUrl = RequiredConfigValue("ServerUrl", connection),
                UserName = RequiredConfigValue("User", connection),
                Password = RequiredConfigValue("Password", connection),
                SkipCertificateValidation = BoolConfigValue("SkipCertificateValidation", connection, false)
            };
        }

        public static VsphereServiceConfig CreateServiceConfig(IDictionary<string, string> contextProperties)
        {
            return new VsphereServiceConfig
            {
                ServerUrl = RequiredConfigValue("ServerUrl", contextProperties),
                UserName = RequiredConfigValue("User", contextProperties),
                Password = RequiredConfigValue("Password", contextProperties),
                SkipCertificateValidation = BoolConfigValue("SkipCertificateValidation", contextProperties, false)
            };
        }

        private static string RequiredConfigValue(string name, IDictionary<string, string> contextProperties)
        {
            var value = contextProperties.GetValueOrDefault(name);
            return RequiredConfigValue(name, value);
        }

        private static string RequiredConfigValue(string name, IDictionary connection)
        {
            // The Hashtable indexer gives null for a missing key, which then fails the empty check
            // below. A value stored as a non-string makes this cast throw InvalidCastException.
            var value = (string)connection[name];
            return RequiredConfigValue(name, value);
        }

        private static string RequiredConfigValue(string name, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw ExceptionFactory.EmptyConfigurationFieldException(name);
            }
            return value;
        }

        private static bool BoolConfigValue(string name, IDictionary<string, string> contextProperties, bool defaultValue)
        {
            var value = contextProperties.GetValueOrDefault(name);
            // bool.TryParse accepts true or false in any letter case, so "True" yields true, while
            // null, "" or "yes" fall back to defaultValue.
            if (!bool.TryParse(value, out var parsedValue))
            {
                return defaultValue;
            }
            return parsedValue;
        }

        private static bool BoolConfigValue(string name, IDictionary connection, bool defaultValue)
        {
            if (!connection.Contains(name))
            {
                return defaultValue;
            }
            // Here the stored value is unboxed, so a string such as "true" in the Hashtable throws
            // InvalidCastException instead of being parsed.
            return (bool)connection[name];
        }
    }
}
