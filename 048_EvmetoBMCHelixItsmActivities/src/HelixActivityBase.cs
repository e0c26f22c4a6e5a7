/*
 * Supplies the shared design and run pipeline for the Helix activities, leaving subclasses to add
 * their own inputs and do the work. Design lists the server's form names. Redesign repeats that
 * list with the chosen form preselected and, once a form is chosen, loads it and calls
 * DesignActivityCore. Execute sets up logging, checks the license, loads the chosen form and calls
 * ExecuteActivityCore. Each of these paths builds a new client from Configuration through
 * GetClientSettings and GetFormCollection, so connection settings are read fresh on every call.
 */
using System;
using System.Linq;
using System.Net;
using Evmeto.BMC.Helix.Itsm.Activities.Internal;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Evmeto.BMC.Helix.Itsm.Core.v1;
using Evmeto.BMC.Helix.Itsm.Core.v10;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.BMC.Helix.Itsm.Activities
{
    public abstract class HelixActivityBase : IActivityWithRedesign
    {
        /// <summary>
        /// Starts as a no-op logger, so log calls made outside Execute, where no response exists,
        /// write nowhere instead of failing.
        /// </summary>
        private IActivityLogger _logger = NullLogger.Instance;
        private static readonly DateTime BuildDate = new DateTime(2024, 11, 14);

        [ActivityConfiguration]
        public Configuration Configuration { get; set; }

        [ActivityOutput("Helix ITSM Form", "The form that contains the request that was created.")]
        public string FormName { get; protected set; }

        protected HelixActivityBase()
        {
            // The OR keeps the protocols the process already allows and adds TLS 1.2. The setting
            // applies to the whole process, not to one client.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        public void Design(IActivityDesigner designer)
        {
            // Design runs inside the designer UI, so errors such as a missing server URL are shown
            // in a message box instead of being thrown.
            try
            {
                // WithRedesign makes picking a form call Redesign, which adds the inputs that
                // depend on that form.
                designer.AddInput("Helix ITSM Form")
                        .WithListBrowser(GetFormCollection()
                                             .GetFormNames()
                                             .OrderBy(x => x))
                        .WithRedesign();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(FormatErrorMessage(ex),
                                                     "Error",
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            // The logger writes through this run's response, so messages belong to this activity
            // run.
            _logger = new ActivityLogger("BMC Helix ITSM", response);
            // This runs before the try block, so a license failure propagates without passing
            // through LogError.
            ValidateLicense();

            try
            {
                // ThrowIfNullOrEmpty returns the name when it is present, so the check and the
                // assignment happen in one step.
                FormName = request.Inputs.GetFormName().ThrowIfNullOrEmpty(() => MissingPropertyException("Helix ITSM Form"));
                IHelixFormResource form = GetFormCollection().GetForm(FormName);

                ExecuteActivityCore(new HelixExecuteContext(request, response, form));
            }
            catch (Exception ex)
            {
                string message = FormatErrorMessage(ex);

                LogError(message);

                // A bare throw keeps the original stack trace after the message has been logged.
                throw;
            }
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                FormName = request.RedesignInputs.GetFormName();
                IHelixFormCollection collection = GetFormCollection();

                designer.AddInput("Helix ITSM Form")
                        .WithListBrowser(collection.GetFormNames().OrderBy(x => x))
                        .WithDefaultValue(FormName)
                        .WithRedesign();

                // With no form chosen yet, only the form picker is shown, because the other inputs
                // need a loaded form.
                if (string.IsNullOrEmpty(FormName))
                {
                    return;
                }

                IHelixFormResource form = collection.GetForm(FormName);

                HelixDesignContext context = new HelixDesignContext(designer, request, form, Configuration.UseFieldLabelsByDefault);
                DesignActivityCore(context);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(FormatErrorMessage(ex),
                                                     "Error",
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The fields that Create and Update Request offer as inputs: required and optional ones, and
        /// display-only ones when the configuration shows them.
        /// </summary>
        protected FieldType[] InputFieldTypes => Configuration.ShowDisplayOnly
            ? new[] { FieldType.Required, FieldType.Optional, FieldType.DisplayOnly }
            : new[] { FieldType.Required, FieldType.Optional };

        /// <summary>
        /// Empty by default, so an activity with no inputs beyond the form picker need not override
        /// it.
        /// </summary>
        protected virtual void DesignActivityCore(HelixDesignContext designer)
        {
        }

        /// <summary>
        /// Runs inside Execute's try block, so any exception it throws is logged through
        /// FormatErrorMessage and then rethrown.
        /// </summary>
        protected abstract void ExecuteActivityCore(HelixExecuteContext context);

        protected void LogInfo(string message)
        {
            _logger.LogInfo($"BMC Helix ITSM: {message}");
        }

        protected void LogError(string message)
        {
            _logger.LogError($"BMC Helix ITSM: {message}");
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so callers can use it as the factory for
        /// ThrowIfNullOrEmpty or throw it themselves.
        /// </summary>
        protected static Exception MissingPropertyException(string inputName)
        {
            return new MissingPropertyException($"You must provide a value for the required input '{inputName}',");
        }

        /// <summary>
        /// MonitorRequestsActivity uses this for client errors that it reports without rethrowing.
        /// </summary>
        protected void ReportWarning(string summary, string message)
        {
            _logger.ReportWarning(summary, message);
        }

        /// <summary>
        /// Username and password are required. The lifetime setting is converted from minutes, so
        /// the default of 10 gives a ten-minute access token lifetime.
        /// </summary>
        private IAuthenticator GetAuthenticator(Uri baseUrl)
        {
            string username = Configuration.Username;
            MissingConnectionPropertyException.ThrowIfNullOrEmpty(username, "Username");

            string password = Configuration.Password;
            MissingConnectionPropertyException.ThrowIfNullOrEmpty(password, "Password");

            string authentication = Configuration.Authentication;
            TimeSpan timeout = TimeSpan.FromMinutes(Configuration.AccessTokenLifetime);

            var credentials = new NetworkCredential(username, password);

            return new Authenticator(baseUrl, credentials, authentication)
            {
                AccessTokenLifetime = timeout
            };
        }

        private HelixClientSettings GetClientSettings()
        {
            MissingConnectionPropertyException.ThrowIfNullOrEmpty(Configuration.ServerUrl, "Helix ITSM Server");

            // RelativeOrAbsolute also accepts relative strings, so this check rejects only text
            // that cannot form a URI of either kind.
            if (!Uri.TryCreate(Configuration.ServerUrl, UriKind.RelativeOrAbsolute, out Uri baseUrl))
            {
                throw new InvalidOperationException("The Helix ITSM Server URL is not valid.");
            }

            IAuthenticator authenticator = GetAuthenticator(baseUrl);

            var settings = new HelixClientSettings(baseUrl, authenticator)
            {
                DisableCertificateValidation = Configuration.DisableCertificateValidation
            };

            // Empty means no proxy, and in that case the proxy credentials are not checked.
            string proxyAddress = Configuration.ProxyServer;
            if (string.IsNullOrEmpty(proxyAddress))
            {
                return settings;
            }

            // If a proxy server is specified, configure the settings object to use it, so long
            // as the credentials are provided too.
            if (!Uri.TryCreate(proxyAddress, UriKind.RelativeOrAbsolute, out Uri proxyServerUrl))
            {
                throw new InvalidOperationException("The Proxy Server URL is not valid.");
            }
            settings.ProxyServer = proxyServerUrl;

            string proxyUsername = Configuration.ProxyServerUsername;
            MissingConnectionPropertyException.ThrowIfNullOrEmpty(proxyUsername, "Proxy Server Username");

            string proxyPassword = Configuration.ProxyServerPassword;
            MissingConnectionPropertyException.ThrowIfNullOrEmpty(proxyPassword, "Proxy Server Password");

            // Reached only with a valid proxy URL and both proxy credentials present.
            settings.ProxyCredentials = new NetworkCredential(proxyUsername, proxyPassword);

            return settings;
        }

        /// <summary>
        /// Use Legacy REST API selects HelixFormCollection1; otherwise HelixFormCollection10 is
        /// used. Both receive the same settings.
        /// </summary>
        private IHelixFormCollection GetFormCollection()
        {
            HelixClientSettings settings = GetClientSettings();

            if (Configuration.UseLegacyRestApi)
            {
                return new HelixFormCollection1(settings);
            }
            else
            {
                return new HelixFormCollection10(settings);
            }
        }

        private const string ProductKeyX86 = "FA09FA10-9AFB-488C-BD7E-CE74F2A5D582";
        private const string ProductKeyX64 = "596708B1-27E0-4A15-B23C-4FF8DD0CAE4D";
        private const string ProductKey = ProductKeyX64;

        /// <summary>
        /// Runs on every Execute, passing ProductKey and BuildDate to the validator.
        /// </summary>
        private static void ValidateLicense()
        {
            new LicenseValidator().Validate(ProductKey, BuildDate);
        }

        /// <summary>
        /// An exception that was never thrown has no stack trace. The full ToString text is used
        /// only when the setting is on and a trace exists; otherwise only the message is used.
        /// </summary>
        private string FormatErrorMessage(Exception exception)
        {
            if (Configuration.IncludeStackTrace && !string.IsNullOrEmpty(exception.StackTrace))
            {
                return exception.ToString();
            }

            return exception.Message;
        }
    }
}
