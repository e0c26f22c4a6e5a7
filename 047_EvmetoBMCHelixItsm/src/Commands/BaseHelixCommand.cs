/*
 * Base for the Helix cmdlets. On each pipeline record it checks the license key from the
 * Connection hashtable, builds an authenticated client for the Helix server named there, and opens
 * the form named by Form. It wraps that form in an EntryMapper and then hands control to the
 * subclass's DoProcessRecord. Every setting is read from Connection through the
 * GetConnectionProperty helpers, which convert raw hashtable values to the requested type and
 * report bad values as InvalidOperationException naming the key.
 */
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Evmeto.BMC.Helix.Itsm.Core.v1;
using Evmeto.BMC.Helix.Itsm.Core.v10;
using Evmeto.BMC.Helix.Itsm.Internal;
using Evmeto.Management.Common.Licensing.Validator;
using System;
using System.Collections;
using System.Management.Automation;
using System.Net;

namespace Evmeto.BMC.Helix.Itsm.Commands
{
    public abstract class BaseHelixCommand : PSCmdlet
    {
        /// <summary>
        /// ID of the Helix module. This is used to validate licenses, and should not be changed.
        /// </summary>
        public const string ModuleId = "5E57EFC2-6EB2-4096-91A2-CAEA7D163354";

        /// <summary>
        ///  Default lifetime of the access token in minutes.
        /// </summary>
        public const int DefaultAccessTokenLifetime = 60;

        /// <summary>
        /// Connection details and settings for the Helix connection
        /// </summary>
        [Parameter(Mandatory = true, Position = 0)]
        [ValidateNotNull()]
        public Hashtable Connection { get; set; }

        /// <summary>
        /// Helper class for mapping Helix forms to PowerShell and dictionary objects
        /// </summary>
        protected EntryMapper EntryMapper { get; private set; }

        /// <summary>
        /// Name of the form to open; passed unchanged to the collection's GetForm on every record.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public string Form { get; set; }

        /// <summary>
        /// Called only after the license check and after EntryMapper is set for the current record,
        /// so implementations can use EntryMapper directly.
        /// </summary>
        protected abstract void DoProcessRecord();

        /// <summary>
        /// Returns default(T) when the key is absent, e.g. null for string, false for bool, 0 for
        /// int.
        /// </summary>
        protected T GetConnectionProperty<T>(string name)
        {
            try
            {
                var type = typeof(T);

                if (!Connection.TryGetValue(name, out var rawValue))
                {
                    return default;
                }

                // Convert.ChangeType cannot target Nullable<T>, so the underlying type is used;
                // with T = int? a value "30" converts to int 30, which the cast then wraps.
                if (Nullable.GetUnderlyingType(type) != null)
                {
                    type = Nullable.GetUnderlyingType(type);
                }

                return (T)Convert.ChangeType(rawValue, type);
            }
            catch (Exception ex)
            {
                // Any conversion failure, such as "abc" requested as int, is rethrown as
                // InvalidOperationException naming the key, keeping only the original message.
                throw new InvalidOperationException($"The value '{name}' connection property is invalid. {ex.Message}");
            }
        }

        /// <summary>
        /// Same conversion as the overload above, but an absent key yields defaultValue; a present
        /// value that cannot convert still throws.
        /// </summary>
        protected T GetConnectionProperty<T>(string name, T defaultValue)
        {
            try
            {
                var type = typeof(T);

                if (!Connection.TryGetValue(name, out var rawValue))
                {
                    return defaultValue;
                }

                if (Nullable.GetUnderlyingType(type) != null)
                {
                    type = Nullable.GetUnderlyingType(type);
                }

                return (T)Convert.ChangeType(rawValue, type);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException($"The value '{name}' connection property is invalid. {ex.Message}");
            }
        }

        protected T GetRequiredConnectionProperty<T>(string name)
        {
            var property = GetConnectionProperty<T>(name);

            // Only string properties are checked for presence: a missing or empty string throws,
            // while for other types a missing key yields default(T) unchecked.
            if (typeof(T) == typeof(string))
            {
                if (string.IsNullOrEmpty(property?.ToString()))
                {
                    throw new InvalidOperationException($"You must provide a value for the '{name}' connection property.");
                }
            }

            return property;
        }

        /// <summary>
        /// Determines whether a parameter has been bound
        /// </summary>
        protected bool IsParameterBound(string parameterName)
        {
            Ensure.String.IsNotNullOrEmpty(parameterName, nameof(parameterName));
            // Holds only parameters the caller actually supplied, so a property left at its
            // initializer value reports false.
            return MyInvocation.BoundParameters.ContainsKey(parameterName);
        }

        protected override void ProcessRecord()
        {
            // The license check runs before any Helix connection property is read or any server
            // call is made.
            ValidateLicense();
            // A new authenticator, client and form resource are built for every record, so
            // Connection values are reread each time.
            EntryMapper = new EntryMapper(GetFormResource());
            DoProcessRecord();
        }

        /// <summary>
        /// Determines whether the current process has a valid license for the module.
        /// </summary>
        protected void ValidateLicense()
        {
            var key = GetRequiredConnectionProperty<string>("LicenseKey");
            var consumer = new EntitlementValidator(key);
            consumer.Validate(ModuleId);
        }

        private IAuthenticator GetAuthenticator()
        {
            // RelativeOrAbsolute accepts text Uri can parse in either form, so only text that is
            // no URI at all fails here.
            if (!Uri.TryCreate(GetRequiredConnectionProperty<string>("HelixUrl"), UriKind.RelativeOrAbsolute, out var serverUrl))
            {
                throw InvalidUriException("HelixUrl");
            }

            var username = GetRequiredConnectionProperty<string>("Username");
            var password = GetRequiredConnectionProperty<string>("Password");
            var authentication = GetConnectionProperty<string>("Authentication");

            var credentials = new NetworkCredential(username, password);
            var authenticator = new Authenticator(serverUrl, credentials, authentication);

            // The key is read with spaces as written; when absent the lifetime is 60 minutes, and
            // a value of 30 gives a 30-minute TimeSpan.
            var accessTokenLifetime = GetConnectionProperty("Access Token Lifetime", DefaultAccessTokenLifetime);
            authenticator.AccessTokenLifetime = TimeSpan.FromMinutes(accessTokenLifetime);

            return authenticator;
        }

        private IHelixFormCollection GetFormCollection()
        {
            var authenticator = GetAuthenticator();
            var settings = new HelixClientSettings(authenticator.HelixServerUrl, authenticator);
            // The proxy is applied to the settings before either collection is built from them.
            SetProxyServer(settings);

            // A missing key reads as false, which selects the current API collection.
            var useLegacy = GetConnectionProperty<bool>("UseLegacyRemedyApi");

            if (useLegacy)
            {
                // Both collections receive the server URL from the authenticator, through the
                // settings, rather than parsing HelixUrl a second time.
                return new HelixFormCollection1(settings);
            }

            return new HelixFormCollection10(settings);
        }

        private IHelixFormResource GetFormResource()
        {
            var collection = GetFormCollection();
            var form = collection.GetForm(Form);

            return form;
        }

        private void SetProxyServer(HelixClientSettings settings)
        {
            var serverUrlString = GetConnectionProperty<string>("ProxyServer");

            // With no ProxyServer set, no proxy is used and the proxy credentials are never read.
            // Once a proxy is set, both credentials become required.
            if (string.IsNullOrEmpty(serverUrlString))
            {
                return;
            }

            if (!Uri.TryCreate(serverUrlString, UriKind.RelativeOrAbsolute, out var serverUrl))
            {
                throw InvalidUriException("ProxyServer");
            }

            var username = GetRequiredConnectionProperty<string>("ProxyServerUsername");
            var password = GetRequiredConnectionProperty<string>("ProxyServerPassword");

            settings.ProxyServer = serverUrl;
            settings.ProxyCredentials = new NetworkCredential(username, password);
        }

        /// <summary>
        /// Returns rather than throws, so call sites write throw InvalidUriException(...) and the
        /// branch visibly ends.
        /// </summary>
        private static Exception InvalidUriException(string name)
        {
            return new InvalidOperationException($"The value for the {name} connection property is not a valid URI");
        }
    }
}
