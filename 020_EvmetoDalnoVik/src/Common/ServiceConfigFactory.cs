/*
 * Builds a DalnoVikServiceConfig from connection settings, with one overload for a Hashtable and
 * one for a string dictionary of context properties, both following the same steps. ServerUrl,
 * Account, User and Password are required and throw if absent or empty. Every other setting
 * overwrites the config object's own default only when a non-empty value is present. Boolean and
 * integer settings go through TryParseBool and TryParseInt, which report absence by returning
 * false but throw when a value is present and cannot be parsed. The keys User and ProxyUser fill
 * the properties UserName and ProxyUserName.
 */
using System.Collections;
using System.Collections.Generic;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.DalnoVik.Service;
using Evmeto.DalnoVik.Exceptions;

namespace Evmeto.DalnoVik.Common
{
    public class ServiceConfigFactory
    {
        /// <summary>
        /// Required fields are read first, so a missing one throws before any optional value is
        /// parsed.
        /// </summary>
        public static DalnoVikServiceConfig CreateDalnoVikServiceConfig(Hashtable connection)
        {
            var retVal = new DalnoVikServiceConfig
            {
                ServerUrl = RequiredConfigValue("ServerUrl", connection),
                Account = RequiredConfigValue("Account", connection),
                UserName = RequiredConfigValue("User", connection),
                Password = RequiredConfigValue("Password", connection)
            };

            var strUserDateFormat = GetStringValue("UserDateFormat", connection);
            // An empty value is treated as absent, so it cannot be used to clear a default.
            if (!strUserDateFormat.IsNullOrEmpty())
            {
                retVal.UserDateFormat = strUserDateFormat;
            }

            var strSkipCertificateValidation = GetStringValue("SkipCertificateValidation", connection);
            bool skipCertificateValidation;
            // Example: 'true' or 'False' sets the flag, an absent or empty value leaves the
            // default, and 'yes' or '1' throws InvalidPropertyValue naming this setting.
            if (TryParseBool("SkipCertificateValidation", strSkipCertificateValidation, out skipCertificateValidation))
            {
                retVal.SkipCertificateValidation = skipCertificateValidation;
            }
            
            var strRequestTimeoutSeconds = GetStringValue("RequestTimeoutSeconds", connection);
            int requestTimeoutSeconds;
            // No range check follows, so '0' or '-5' is stored as is; 'abc', or a number beyond
            // int range such as '3000000000', throws.
            if (TryParseInt("RequestTimeoutSeconds", strRequestTimeoutSeconds, out requestTimeoutSeconds))
            {
                retVal.RequestTimeoutSeconds = requestTimeoutSeconds;
            }
            
            var strProxyServerUrl = GetStringValue("ProxyServerUrl", connection);
            if (!strProxyServerUrl.IsNullOrEmpty())
            {
                retVal.ProxyServerUrl = strProxyServerUrl;
            }
            
            var strProxyUser = GetStringValue("ProxyUser", connection);
            if (!strProxyUser.IsNullOrEmpty())
            {
                retVal.ProxyUserName = strProxyUser;
            }
            
            var strProxyPassword = GetStringValue("ProxyPassword", connection);
            if (!strProxyPassword.IsNullOrEmpty())
            {
                retVal.ProxyPassword = strProxyPassword;
            }
            
            var strProxyDomain = GetStringValue("ProxyDomain", connection);
            if (!strProxyDomain.IsNullOrEmpty())
            {
                retVal.ProxyDomain = strProxyDomain;
            }
            
            var strProxyBypassList = GetStringValue("ProxyBypassList", connection);
            if (!strProxyBypassList.IsNullOrEmpty())
            {
                retVal.ProxyBypassList = strProxyBypassList;
            }
            
            var strUseDefaultProxyCredentials = GetStringValue("UseDefaultProxyCredentials", connection);
            bool useDefaultProxyCredentials;
            if (TryParseBool("UseDefaultProxyCredentials", strUseDefaultProxyCredentials, out useDefaultProxyCredentials))
            {
                retVal.UseDefaultProxyCredentials = useDefaultProxyCredentials;
            }
            
            return retVal;
        }

        /// <summary>
        /// Same sequence as the Hashtable overload, reading values through GetValueOrDefault
        /// instead of GetStringValue; a change to one overload needs the same change in the other.
        /// </summary>
        public static DalnoVikServiceConfig CreateDalnoVikServiceConfig(IDictionary<string, string> contextProperties)
        {
            var retVal = new DalnoVikServiceConfig
            {
                ServerUrl = RequiredConfigValue("ServerUrl", contextProperties),
                Account = RequiredConfigValue("Account", contextProperties),
                UserName = RequiredConfigValue("User", contextProperties),
                Password = RequiredConfigValue("Password", contextProperties)
            };

            var strUserDateFormat = contextProperties.GetValueOrDefault("UserDateFormat");
            if (!strUserDateFormat.IsNullOrEmpty())
            {
                retVal.UserDateFormat = strUserDateFormat;
            }

            var strSkipCertificateValidation = contextProperties.GetValueOrDefault("SkipCertificateValidation");
            bool skipCertificateValidation;
            if (TryParseBool("SkipCertificateValidation", strSkipCertificateValidation, out skipCertificateValidation))
            {
                retVal.SkipCertificateValidation = skipCertificateValidation;
            }
            
            var strRequestTimeoutSeconds = contextProperties.GetValueOrDefault("RequestTimeoutSeconds");
            int requestTimeoutSeconds;
            if (TryParseInt("RequestTimeoutSeconds", strRequestTimeoutSeconds, out requestTimeoutSeconds))
            {
                retVal.RequestTimeoutSeconds = requestTimeoutSeconds;
            }
            
            var strProxyServerUrl = contextProperties.GetValueOrDefault("ProxyServerUrl");
            if (!strProxyServerUrl.IsNullOrEmpty())
            {
                retVal.ProxyServerUrl = strProxyServerUrl;
            }
            
            var strProxyUser = contextProperties.GetValueOrDefault("ProxyUser");
            if (!strProxyUser.IsNullOrEmpty())
            {
                retVal.ProxyUserName = strProxyUser;
            }
            
            var strProxyPassword = contextProperties.GetValueOrDefault("ProxyPassword");
            if (!strProxyPassword.IsNullOrEmpty())
            {
                retVal.ProxyPassword = strProxyPassword;
            }
            
            var strProxyDomain = contextProperties.GetValueOrDefault("ProxyDomain");
            if (!strProxyDomain.IsNullOrEmpty())
            {
                retVal.ProxyDomain = strProxyDomain;
            }
            
            var strProxyBypassList = contextProperties.GetValueOrDefault("ProxyBypassList");
            if (!strProxyBypassList.IsNullOrEmpty())
            {
                retVal.ProxyBypassList = strProxyBypassList;
            }
            
            var strUseDefaultProxyCredentials = contextProperties.GetValueOrDefault("UseDefaultProxyCredentials");
            bool useDefaultProxyCredentials;
            if (TryParseBool("UseDefaultProxyCredentials", strUseDefaultProxyCredentials, out useDefaultProxyCredentials))
            {
                retVal.UseDefaultProxyCredentials = useDefaultProxyCredentials;
            }
            
            return retVal;
        }

        private static bool TryParseBool(string name, string strValue, out bool boolValue)
        {
            // The out value is set before any return, as the language requires, so a false result
            // with a false value means absent, not a parsed false.
            boolValue = false;
            if (strValue.IsNullOrEmpty())
            {
                return false;
            }

            // bool.TryParse accepts only True or False, ignoring case and surrounding whitespace.
            if (!bool.TryParse(strValue, out boolValue))
            {
                throw ExceptionFactory.InvalidPropertyValue(name, strValue);
            }

            return true;
        }

        /// <summary>
        /// Mirrors TryParseBool for integers: absent input gives false with zero, and text that
        /// does not parse throws an exception naming the setting.
        /// </summary>
        private static bool TryParseInt(string name, string strValue, out int intValue)
        {
            intValue = 0;
            if (strValue.IsNullOrEmpty())
            {
                return false;
            }

            // The single-argument int.TryParse reads the text with the current culture's number
            // format.
            if (!int.TryParse(strValue, out intValue))
            {
                throw ExceptionFactory.InvalidPropertyValue(name, strValue);
            }

            return true;
        }

        private static string RequiredConfigValue(string name, IDictionary<string, string> contextProperties)
        {
            var retVal = contextProperties.GetValueOrDefault(name);
            return RequiredConfigValue(name, retVal);
        }

        private static string RequiredConfigValue(string name, IDictionary connection)
        {
            // The Hashtable indexer gives null for a missing key, so a missing entry and a null
            // entry both reach the empty check and throw.
            var retVal = connection[name]?.ToString();
            return RequiredConfigValue(name, retVal);
        }

        /// <summary>
        /// Shared end point for both lookups; it rejects any value the IsNullOrEmpty check flags
        /// and puts the field name in the exception.
        /// </summary>
        private static string RequiredConfigValue(string name, string value)
        {
            if (value.IsNullOrEmpty())
            {
                throw ExceptionFactory.EmptyConfigurationFieldException(name);
            }

            return value;
        }

        /// <summary>
        /// Returns null for a missing key or a null entry and otherwise the entry's text, so
        /// non-string entries such as numbers or booleans are accepted through ToString.
        /// </summary>
        private static string GetStringValue(string name, Hashtable hashtable)
        {
            if (!hashtable.ContainsKey(name))
            {
                return null;
            }

            return hashtable[name]?.ToString();
        }
    }
}
