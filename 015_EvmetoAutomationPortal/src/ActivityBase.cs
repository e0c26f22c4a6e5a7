/*
 * Common base for the Orchestrator activities here. The host calls Design, Redesign or Execute.
 * Each call builds a fresh AutomationPortalService from the shared Configuration, wraps it with
 * the designer or request and response in a context object, and passes that to the subclass's
 * HandleDesign, HandleRedesign or HandleExecute. The service is disposed when the handler returns.
 * Errors are handled per phase: Design shows and logs them, Redesign only shows them, and Execute
 * logs and rethrows them so the run fails.
 */
using System;
using EnsureThat;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Internal;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Net;
using System.Windows.Forms;

namespace Evmeto.AutomationPortal
{
    public abstract class ActivityBase : IActivityWithRedesign
    {
        [ActivityConfiguration]
        public ActivityConfiguration Configuration { get; set; }

        /// <summary>
        /// Starts as NullLogger.Instance so the log helpers work in every phase; only Execute
        /// replaces it, so anything logged during Design goes to this initial logger.
        /// </summary>
        private ILogger _logger = NullLogger.Instance;

        /// <summary>
        /// The OR keeps protocols already enabled for the process and adds TLS 1.2 each time an
        /// activity is constructed.
        /// </summary>
        protected ActivityBase()
        {
            // Set security protocol to TLS 1.2, otherwise the request will fail with an error on older OS versions:
            // "The request was aborted: Could not create SSL/TLS secure channel".
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        public void Design(IActivityDesigner designer)
        {
            try
            {
                // Creating the service inside the try means configuration validation errors are
                // also caught and shown in the message box.
                using var service = CreatePortalService();
                HandleDesign(new DesignContext(designer, service));
            }
            catch (Exception e)
            {
                // Only Design uses FormatErrorMessage, so only design errors can include the stack
                // trace.
                string message = FormatErrorMessage(e);
                ShowError(message);
                LogError(message);
            }
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            // This runs before the logger is set and outside the try, so a license failure
            // propagates without an error log entry.
            ValidateLicense();

            _logger = new Logger("Evmeto Automation Portal", response);

            try
            {
                using var service = CreatePortalService();
                HandleExecute(new ExecuteContext(request, response, service));
            }
            catch (Exception e)
            {
                // On execute, leave the exception bubbling up so it shows as an activity failure.
                LogError(e.Message);
                throw;
            }
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                using var service = CreatePortalService();
                HandleRedesign(new RedesignContext(request, designer, service));
            }
            catch (Exception e)
            {
                // Redesign errors are shown with the message only and are not logged.
                ShowError(e.Message);
            }
        }

        /// <summary>
        /// No-op by default, so activities with no design-time properties need not override it.
        /// </summary>
        protected virtual void HandleDesign(DesignContext context) { }

        protected virtual void HandleRedesign(RedesignContext context) { }

        /// <summary>
        /// The only required override; any service calls must finish inside it, because the service
        /// is disposed as soon as it returns.
        /// </summary>
        protected abstract void HandleExecute(ExecuteContext context);

        protected void LogError(string message) => _logger.LogError(message);

        protected void LogInfo(string message) => _logger.LogInfo(message);

        protected void ShowError(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        protected void ReportWarning(string message) => _logger.ReportWarning("Evmeto Automation Portal", message);

        private AutomationPortalService CreatePortalService()
        {
            // Entra mode is chosen when either Tenant ID or Client ID is non-empty; for example,
            // only Tenant ID filled still selects Entra, and then all three Entra values are
            // checked.
            bool entraAuth = !string.IsNullOrEmpty(Configuration.TenantId) ||
                             !string.IsNullOrEmpty(Configuration.ClientId);

            ValidateConfiguration(entraAuth);

            // Only the active mode's credentials are copied: Entra values are null in Windows
            // mode, and the domain username and password are null unless Windows mode uses
            // explicit credentials.
            var settings = new AutomationPortalSettings
            {
                // Common settings
                PortalUrl = Configuration.PortalUrl,

                // Entra settings
                TenantId = entraAuth ? Configuration.TenantId : null,
                ClientId = entraAuth ? Configuration.ClientId : null,
                ClientSecret = entraAuth ? Configuration.ClientSecret : null,

                // Windows credential security settings
                Username = (!entraAuth && !Configuration.UseDefaultCredentials) ? Configuration.DomainUsername : null,
                Password = (!entraAuth && !Configuration.UseDefaultCredentials) ? Configuration.DomainPassword : null,
                UseDefaultCredentials = Configuration.UseDefaultCredentials,

                DisableServerCertificateValidation = Configuration.DisableServerCertificateValidation,
            };

            // Proxy settings
            if (!string.IsNullOrWhiteSpace(Configuration.ProxyServerUrl))
            {
                settings.ProxyServerUrl = Configuration.ProxyServerUrl;
                // Explicit proxy credentials are dropped when the proxy uses default credentials;
                // with no proxy URL, none of these proxy settings are set.
                settings.ProxyServerUsername = Configuration.ProxyUseDefaultCredentials ? null : Configuration.ProxyServerUsername;
                settings.ProxyServerPassword = Configuration.ProxyUseDefaultCredentials ? null : Configuration.ProxyServerPassword;
                settings.ProxyServerBypassLocal = Configuration.ProxyServerBypassLocal;
                settings.ProxyUseDefaultCredentials = Configuration.ProxyUseDefaultCredentials;
                settings.ProxyBypassList = Configuration.ProxyBypassList;
            }

            // Both Windows variants, default and explicit credentials, use WindowsAuthenticator.
            IAuthenticator authenticator = !entraAuth
                ? new WindowsAuthenticator()
                : new ConfidentialAuthenticator(settings);

            return new AutomationPortalService(settings, authenticator);
        }

        /// <summary>
        /// Precedence is Entra, then default credentials, then explicit domain credentials; the
        /// portal URL is checked in every mode.
        /// </summary>
        private void ValidateConfiguration(bool entraAuth)
        {
            Ensure.String.IsValidPortalUrl(Configuration.PortalUrl, "Portal URL");

            // With no Entra values, default credentials off and a blank username, no mode is
            // usable; with default credentials on and no Entra values, only the URL is checked.
            if (!entraAuth && !Configuration.UseDefaultCredentials && string.IsNullOrWhiteSpace(Configuration.DomainUsername))
            {
                throw new InvalidConfigurationException(
                    "One authentication method must be configured: Entra ID, Windows authentication " +
                    "with specific credentials or Windows authentication with default credentials.");
            }

            if (entraAuth)
            {
                Ensure.String.IsValidTenantId(Configuration.TenantId, "Tenant ID");
                Ensure.String.IsValidClientId(Configuration.ClientId, "Client ID");
                Ensure.String.IsValidClientSecret(Configuration.ClientSecret, "Client Secret");
                return;
            }

            if (!Configuration.UseDefaultCredentials)
            {
                Ensure.String.IsValidUsername(Configuration.DomainUsername, "Domain Username");
                Ensure.String.IsValidPassword(Configuration.DomainPassword, "Domain Password");
                return;
            }
        }

        /// <summary>
        /// Falls back to the message alone when the exception has no stack trace, for example one
        /// that was constructed but never thrown.
        /// </summary>
        private string FormatErrorMessage(Exception exception)
        {
            if (Configuration.IncludeStackTrace &&
                !string.IsNullOrEmpty(exception.StackTrace))
            {
                return exception.ToString();
            }

            return exception.Message;
        }

        /// <summary>
        /// Builds the exception but does not throw it; the caller must throw the returned value.
        /// </summary>
        public static Exception OfferingNotFoundException(string name)
        {
            return new AutomationResourceNotFoundException(
                $"A resource of type Offering with the specified name '{name}' was not found.");
        }

        private static readonly DateTime BuildDate = new DateTime(2026, 6, 22);

        private static void ValidateLicense()
        {
            new LicenseValidator().Validate(ProductKey, BuildDate);
        }

        private const string ProductKey = "<product-key>"; 
        private const string ProductKeyX86 = "<product-key-x86>"; 
        private const string ProductKeyX64 = "<product-key>"; 
        }
}
