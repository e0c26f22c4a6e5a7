/*
 * Builds the Helix connection from the activity's connection properties, then hands it to the
 * designer or finalizer that matches the activity name and runs it. DesignActivity and
 * FinalizeActivity first store the context's properties, and every later lookup reads that stored
 * dictionary. GetFormCollection then builds an authenticator, client settings and an optional
 * proxy, and picks the legacy or the current form collection. The arguments are evaluated before
 * the activity-name switch runs, so a missing or invalid connection field is reported before an
 * unknown activity name.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Evmeto.BMC.Helix.Itsm.Core.v1;
using Evmeto.BMC.Helix.Itsm.Core.v10;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery
{
    internal class DiscoveryGateway : IDiscoveryGateway
    {
        /// <summary>
        /// Backing field that TryGetPropertyValue reads directly, so it must be assigned before any
        /// property lookup.
        /// </summary>
        private IDictionary<string, string> _properties;
        private IDictionary<string, string> Properties
        {
            // Reading through the property yields an empty dictionary when nothing has been
            // assigned yet.
            get => _properties ?? (_properties = new Dictionary<string, string>());
            set => _properties = value;
        }

        public void DesignActivity(IDesignContext context)
        {
            // Must run before GetFormCollection, because every connection lookup reads these
            // properties.
            Properties = context.Properties;

            // GetFormCollection runs before CreateDesigner, so connection-field errors come before
            // the activity-name check.
            CreateDesigner(context, GetFormCollection()).Run();
        }

        public void FinalizeActivity(IFinalizeContext context)
        {
            Properties = context.Properties;

            CreateFinalizer(context, GetFormCollection()).Run();
        }

        private static Exception CommandActivityNotFoundException(string name) =>
            new DiscoveryException($"The activity '{name}' is not a valid activity.");

        /// <summary>
        /// Maps exactly six activity names to designers. Any other name, including a case variant,
        /// throws DiscoveryException.
        /// </summary>
        private static BaseActivityDesigner CreateDesigner(IDesignContext context, IHelixFormCollection formCollection)
        {
            switch (context.ActivityName)
            {
                case "Set-HelixItsmEntryAttachment":
                    return new SetEntryAttachmentDesigner(context, formCollection);
                case "New-HelixItsmEntry":
                    return new NewEntryDesigner(context, formCollection);
                case "Get-HelixItsmEntry":
                    return new GetEntryDesigner(context, formCollection);
                case "Get-HelixItsmEntryAttachment":
                    return new GetEntryAttachmentDesigner(context, formCollection);
                case "Remove-HelixItsmEntry":
                    return new RemoveEntryDesigner(context, formCollection);
                case "Set-HelixItsmEntry":
                    return new SetEntryDesigner(context, formCollection);
                default:
                    throw CommandActivityNotFoundException(context.ActivityName);
            }
        }

        /// <summary>
        /// Uses the same six names as CreateDesigner, so the two switches must be kept in step when
        /// an activity is added.
        /// </summary>
        private static BaseActivityFinalizer CreateFinalizer(IFinalizeContext context, IHelixFormCollection formCollection)
        {
            switch (context.ActivityName)
            {
                case "Set-HelixItsmEntryAttachment":
                    return new SetEntryAttachmentFinalizer(context, formCollection);
                case "New-HelixItsmEntry":
                    return new NewEntryFinalizer(context, formCollection);
                case "Get-HelixItsmEntry":
                    return new GetEntryFinalizer(context, formCollection);
                case "Get-HelixItsmEntryAttachment":
                    return new GetEntryAttachmentFinalizer(context, formCollection);
                case "Remove-HelixItsmEntry":
                    return new RemoveEntryFinalizer(context, formCollection);
                case "Set-HelixItsmEntry":
                    return new SetEntryFinalizer(context, formCollection);
                default:
                    throw CommandActivityNotFoundException(context.ActivityName);
            }
        }

        private IAuthenticator GetAuthenticator()
        {
            // RelativeOrAbsolute means a relative string also parses, so only malformed text is
            // rejected here.
            if (!Uri.TryCreate(GetRequiredPropertyValue("HelixUrl"), UriKind.RelativeOrAbsolute, out var serverUri))
            {
                throw InvalidUriException("HelixUrl");
            }

            // Optional: when absent this is an empty string and is passed to the authenticator as
            // is.
            var authenticationMethod = GetPropertyValueOrDefault("Authentication");

            var username = GetRequiredPropertyValue("Username");
            var password = GetRequiredPropertyValue("Password");
            var credential = new NetworkCredential(username, password);

            var authenticator = new Core.Shared.Authenticator(serverUri, credential, authenticationMethod);

            // Parsed with Convert.ChangeType. A missing key gives 0, which leaves the
            // authenticator's own lifetime unchanged. "30" becomes 30 minutes.
            var accessTokenLifetime = GetPropertyValueOrDefault<int>("Access Token Lifetime");
            if (accessTokenLifetime != 0)
            {
                authenticator.AccessTokenLifetime = TimeSpan.FromMinutes(accessTokenLifetime);
            }

            return authenticator;
        }

        private void SetProxyServer(HelixClientSettings settings)
        {
            // A missing or empty proxy value skips proxy setup entirely, and then the proxy
            // credentials are not required.
            var proxyServer = GetPropertyValueOrDefault("ProxyServer");
            if (string.IsNullOrEmpty(proxyServer))
            {
                return;
            }

            if (!Uri.TryCreate(proxyServer, UriKind.RelativeOrAbsolute, out var proxyServerUri))
            {
                throw InvalidUriException("ProxyServer");
            }

            // Once a proxy is given, both proxy credentials become required, but an empty string
            // still passes.
            var username = GetRequiredPropertyValue("ProxyServerUsername");
            var password = GetRequiredPropertyValue("ProxyServerPassword");
            settings.ProxyServer = proxyServerUri;
            settings.ProxyCredentials = new NetworkCredential(username, password);
        }

        private IHelixFormCollection GetFormCollection()
        {
            var authenticator = GetAuthenticator();
            // The server URL is taken from the authenticator, not from the raw HelixUrl string.
            var settings = new HelixClientSettings(authenticator.HelixServerUrl, authenticator);
            SetProxyServer(settings);

            // "True" or "true" selects the legacy collection. A missing key converts to false and
            // selects the current one.
            if (GetPropertyValueOrDefault<bool>("UseLegacyRemedyApi"))
            {
                return new HelixFormCollection1(settings);
            }

            return new HelixFormCollection10(settings);
        }

        private string GetPropertyValueOrDefault(string propertyName)
        {
            // A missing key gives an empty string. A present but empty value is returned
            // unchanged.
            return TryGetPropertyValue(propertyName, out var value) ? value : string.Empty;
        }

        private T GetPropertyValueOrDefault<T>(string propertyName)
        {
            // A missing key gives default(T). A present value that cannot convert to T throws from
            // Convert.ChangeType.
            return TryGetPropertyValue(propertyName, out var value) ? (T)Convert.ChangeType(value, typeof(T)) : default;
        }

        private string GetRequiredPropertyValue(string propertyName)
        {
            // Only an absent key throws. A present empty value is accepted.
            return TryGetPropertyValue(propertyName, out var value) ? value : throw MissingConnectionFieldException(propertyName);
        }

        private static Exception InvalidUriException(string name) =>
            new DiscoveryException($"You must provide a valid URI for the connection field '{name}'");

        private static Exception MissingConnectionFieldException(string name) =>
            new DiscoveryException($"You must provide a value for the connection field '{name}'");

        private bool TryGetPropertyValue(string propertyName, out string result) => _properties.TryGetValue(propertyName, out result);
    }
}
