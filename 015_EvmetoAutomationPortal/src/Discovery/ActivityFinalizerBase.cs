/*
 * Routes integration-module discovery calls to per-cmdlet designer and finalizer classes, and
 * provides the finalizer base that reads discovered values and sets command parameters.
 * DiscoveryGateway builds portal settings from the context's string properties, picks an
 * authenticator, creates a portal service, then dispatches on the activity name and calls the
 * chosen object's single method. ActivityFinalizerBase holds the finalize context and a current
 * command builder, which starts on the "Default" parameter set. UseParameterSet swaps that
 * builder, so SetParameter always writes to the set chosen last.
 */
using System;
using System.Collections.Generic;
using EnsureThat;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Discovery.Models;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
    /// <summary>
    /// Derived finalizers read discovered properties with the GetDiscovery and TryGetDiscovery
    /// helpers and write parameters through SetParameter in FinalizeActivity.
    /// </summary>
    public abstract class ActivityFinalizerBase : DiscoveryBase
    {
        readonly IFinalizeContext _context;
        /// <summary>
        /// Not readonly because UseParameterSet replaces it after construction.
        /// </summary>
        ICommandActivityBuilder _commandActivityBuilder;

        protected ActivityFinalizerBase(IFinalizeContext context, IAutomationPortalService portalService)
            : base(portalService)
        {
            // A null context throws here, before any parameter set is requested from it.
            _context = Ensure.Any.IsNotNull(context, nameof(context));
            // Selecting "Default" up front lets subclasses call SetParameter without first
            // choosing a set.
            _commandActivityBuilder = _context.UseParameterSet("Default");
        }

        public abstract void FinalizeActivity();

        protected string GetDiscovery(string propertyName)
        {
            // A missing property gives null.
            return TryGetDiscovery(propertyName, out string result) ? result : null;
        }

        protected TResult GetDiscovery<TResult>(string propertyName)
        {
            // Missing or unconvertible values give default(TResult); for an int, "42" gives 42 and
            // "abc" gives 0.
            return TryGetDiscovery(propertyName, out TResult result) ? result : default(TResult);
        }

        protected bool IsParameterSet(string parameterId)
        {
            return _context.IsParameterSet(parameterId);
        }

        protected ICommandParameterBuilder SetParameter(string name)
        {
            return _commandActivityBuilder.SetParameter(name);
        }

        /// <summary>
        /// Convert.ChangeType(object, Type) formats with the current thread culture, so decimal
        /// separators in the text follow that culture. Exceptions other than the three caught below
        /// reach the caller.
        /// </summary>
        protected bool TryGetDiscovery<TResult>(string propertyName, out TResult result)
        {
            if (TryGetDiscovery(propertyName, out string discovery))
            {
                // Convert.ChangeType throws for text that cannot be converted (for example "abc"
                // to int), and for a null string with a value-type target; both return false.
                try
                {
                    result = (TResult)Convert.ChangeType(discovery, typeof(TResult));
                    return true;
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
                {
                }
            }

            // Reached when the property is absent or its text could not be converted.
            result = default(TResult);
            return false;
        }
        protected bool TryGetDiscovery(string propertyName, out string result)
        {
            // The raw text is returned without conversion.
            return _context.Properties.TryGetValue(propertyName, out result);
        }

        protected void UseParameterSet(string name)
        {
            // Parameters already set stay on the previous builder; later SetParameter calls go to
            // the new set.
            _commandActivityBuilder = _context.UseParameterSet(name);
        }
    }

    /// <summary>
    /// Entry point for discovery; each call builds a new portal service from that call's connection
    /// properties.
    /// </summary>
    public class DiscoveryGateway : IDiscoveryGateway
    {
        /// <inheritdoc />
        public void DesignActivity(IDesignContext context)
        {
            // A name not in the switch throws DiscoveryException before any design work starts.
            var designer = CreateActivityDesigner(context);
            designer.DesignActivity();
        }

        /// <inheritdoc />
        public void FinalizeActivity(IFinalizeContext context)
        {
            var finalizer = CreateActivityFinalizer(context);
            finalizer.FinalizeActivity();
        }

        static Exception ActivityNotFoundException(string name)
        {
            return new DiscoveryException("The command " + name + " is not a recognized.");
        }

        static ActivityDesignerBase CreateActivityDesigner(IDesignContext context)
        {
            // The service is built before the name is checked, so an invalid connection is
            // reported even for an unknown activity.
            var portalService = CreatePortalService(context.Properties);
            // String switch matching is ordinal and case-sensitive, so the activity name must
            // match the cmdlet name exactly.
            switch (context.ActivityName)
            {
                case "Approve-AutomationRequest":
                    return new ApproveRequestDesigner(context, portalService);

                case "Get-AutomationAttachmentContent":
                    return new GetAttachmentContentDesigner(context, portalService);

                case "Get-AutomationRequest":
                    return new GetRequestDesigner(context, portalService);

                case "Get-AutomationRequestAttachment":
                    return new GetRequestAttachmentDesigner(context, portalService);

                case "Get-AutomationRequestData":
                    return new GetRequestDataDesigner(context, portalService);

                case "Get-AutomationRequestHistory":
                    return new GetRequestHistoryDesigner(context, portalService);

                case "Get-AutomationService":
                    return new GetServiceDesigner(context, portalService);

                case "Get-AutomationOffering":
                    return new GetOfferingDesigner(context, portalService);

                case "New-AutomationRequest":
                    return new NewRequestDesigner(context, portalService);

                case "New-AutomationRequestHistory":
                    return new NewRequestHistoryDesigner(context, portalService);                    

                case "Deny-AutomationRequest":
                    return new DenyRequestDesigner(context, portalService);

                case "Remove-AutomationAttachment":
                    return new RemoveAttachmentDesigner(context, portalService);

                case "Remove-AutomationRequest":
                    return new RemoveRequestDesigner(context, portalService);

                case "Set-AutomationRequest":
                    return new SetRequestDesigner(context, portalService);

                default:
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }

        /// <summary>
        /// Accepts the same fourteen activity names as CreateActivityDesigner, in a different
        /// order. A name added to one switch needs a case in the other, or that step throws.
        /// </summary>
        static ActivityFinalizerBase CreateActivityFinalizer(IFinalizeContext context)
        {
            var portalService = CreatePortalService(context.Properties);
            switch (context.ActivityName)
            {
                case "Approve-AutomationRequest":
                    return new ApproveRequestFinalizer(context, portalService);

                case "Get-AutomationAttachmentContent":
                    return new GetAttachmentContentFinalizer(context, portalService);

                case "Get-AutomationRequest":
                    return new GetRequestFinalizer(context, portalService);

                case "Get-AutomationRequestAttachment":
                    return new GetRequestAttachmentFinalizer(context, portalService);

                case "Get-AutomationRequestHistory":
                    return new GetRequestHistoryFinalizer(context, portalService);

                case "Get-AutomationRequestData":
                    return new GetRequestDataFinalizer(context, portalService);

                case "Get-AutomationOffering":
                    return new GetOfferingFinalizer(context, portalService);

                case "Set-AutomationRequest":
                    return new SetRequestFinalizer(context, portalService);

                case "Get-AutomationService":
                    return new GetServiceFinalizer(context, portalService);

                case "New-AutomationRequest":
                    return new NewRequestFinalizer(context, portalService);

                case "New-AutomationRequestHistory":
                    return new NewRequestHistoryFinalizer(context, portalService);                    

                case "Deny-AutomationRequest":
                    return new DenyRequestFinalizer(context, portalService);

                case "Remove-AutomationAttachment":
                    return new RemoveAttachmentFinalizer(context, portalService);

                case "Remove-AutomationRequest":
                    return new RemoveRequestFinalizer(context, portalService);

                default:
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }

        static IAutomationPortalService CreatePortalService(IDictionary<string, string> properties)
        {
            // Settings are validated before the authenticator is chosen from them.
            var settings = GetSettings(properties);
            var authenticator = CreateAuthenticator(settings);
            return new AutomationPortalService(settings, authenticator);
        }

        static AutomationPortalSettings GetSettings(IDictionary<string, string> properties)
        {
            // TryGetValue leaves null for a missing key, so IsNullOrWhiteSpace below treats
            // missing and blank alike.
            properties.TryGetValue("PortalUrl", out string portalUrl);
            properties.TryGetValue("TenantId", out string tenantId);
            properties.TryGetValue("ClientId", out string clientId);
            properties.TryGetValue("ClientSecret", out string clientSecret);
            properties.TryGetValue("DomainUsername", out string username);
            properties.TryGetValue("DomainPassword", out string password);
            properties.TryGetValue("UseDefaultCredentials", out string useDefaultCredentialsText);
            properties.TryGetValue("DisableServerCertificateValidation", out string disableServerCertificateValidationText);
            properties.TryGetValue("ProxyServerUrl", out string proxyServerUrl);

            if (string.IsNullOrWhiteSpace(portalUrl))
            {
                throw InvalidConnectionException("PortalUrl");
            }

            var settings = new AutomationPortalSettings
            {
                PortalUrl = portalUrl,
                DisableServerCertificateValidation = bool.TryParse(disableServerCertificateValidationText, out var disableServerCertificateValidation) && disableServerCertificateValidation,
            };

            // Same precedence as the cmdlet base, but each Entra ID value is checked in turn. For
            // example, ClientId alone fails with "$TenantId".
            if (!string.IsNullOrWhiteSpace(tenantId) || !string.IsNullOrWhiteSpace(clientId))
            {
                if (string.IsNullOrWhiteSpace(tenantId))
                {
                    throw InvalidConnectionException("TenantId");
                }

                if (string.IsNullOrWhiteSpace(clientId))
                {
                    throw InvalidConnectionException("ClientId");
                }

                if (string.IsNullOrWhiteSpace(clientSecret))
                {
                    throw InvalidConnectionException("ClientSecret");
                }

                settings.TenantId = tenantId;
                settings.ClientId = clientId;
                settings.ClientSecret = clientSecret;
            }
            else if (!string.IsNullOrWhiteSpace(username))
            {
                if (string.IsNullOrWhiteSpace(password))
                {
                    throw InvalidConnectionException("DomainPassword");
                }

                settings.Username = username;
                settings.Password = password;
            }
            else
            {
                // Only text that parses as true enables default credentials; "yes" or a missing
                // value leads to the authentication error.
                if (bool.TryParse(useDefaultCredentialsText, out var useDefaultCredentials) && useDefaultCredentials)
                {
                    settings.UseDefaultCredentials = true;
                }
                else
                {
                    throw InvalidAuthConnectionException();
                }
            }

            // Proxy optional
            if (string.IsNullOrWhiteSpace(proxyServerUrl))
            {
                // Without a proxy URL no proxy property is read.
                return settings;
            }

            properties.TryGetValue("ProxyServerUsername", out string proxyUsername);
            properties.TryGetValue("ProxyServerPassword", out string proxyPassword);
            properties.TryGetValue("ProxyUseDefaultCredentials", out string proxyUseDefaultCredentialsText);
            properties.TryGetValue("ProxyServerBypassLocal", out string proxyServerBypassLocalText);
            properties.TryGetValue("ProxyBypassList", out string proxyBypassList);

            settings.ProxyServerUrl = proxyServerUrl;
            settings.ProxyServerUsername = proxyUsername;
            settings.ProxyServerPassword = proxyPassword;
            // The proxy flags use the same parsing, so missing or unparsable text means false.
            settings.ProxyUseDefaultCredentials = bool.TryParse(proxyUseDefaultCredentialsText, out var proxyUseDefaultCredentials) && proxyUseDefaultCredentials;
            settings.ProxyServerBypassLocal = bool.TryParse(proxyServerBypassLocalText, out var proxyServerBypassLocal) && proxyServerBypassLocal;
            settings.ProxyBypassList = proxyBypassList;

            return settings;
        }

        static IAuthenticator CreateAuthenticator(AutomationPortalSettings settings)
        {
            // A non-blank ClientId only survives GetSettings in the Entra ID branch, which selects
            // the confidential authenticator.
            if (!string.IsNullOrWhiteSpace(settings.ClientId))
            {
                return new ConfidentialAuthenticator(settings);
            }

            // Specific credentials and default credentials both use WindowsAuthenticator; it takes
            // no settings.
            if (!string.IsNullOrWhiteSpace(settings.Username) || settings.UseDefaultCredentials)
            {
                return new WindowsAuthenticator();
            }

            throw InvalidAuthConnectionException();
        }

        static Exception InvalidConnectionException(string name)
        {
            // The property name is prefixed with "$", as in "The smart connection property
            // $PortalUrl is mandatory."
            return new DiscoveryException("The smart connection property $" + name + " is mandatory.");
        }

        static Exception InvalidAuthConnectionException()
        {
            return new DiscoveryException("One authentication method must be configured: Entra ID, Windows authentication with specific credentials or Windows authentication with default credentials.");
        }
    }
}
