/*
 * Base class for XenDesktop Orchestrator activities, which reach XenDesktop through a PowerShell
 * gateway built from the shared Configuration. Design and Redesign each open a gateway that logs
 * nowhere and pass it to the design context supplied by the subclass. Any exception from them is
 * shown in a message box instead of being thrown. Execute checks the license first, then logs
 * around the subclass's ExecuteActivity, which opens its own gateway that logs to the response.
 * Every gateway is created only after the required configuration values have passed validation.
 */
using System;
using System.IO;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Activities
{
    public abstract class ActivityBase : IActivityWithRedesign
    {
        /// <summary>
        /// Subclasses wrap the given gateway in a design context. The caller disposes the gateway
        /// as soon as Design or Redesign returns, so the context must finish with it by then.
        /// </summary>
        protected abstract IDesignContext CreateDesignContext(IActivityDesigner designer, IPsGateway psGateway);
        /// <summary>
        /// Runs after the license check, between the start and end log entries. Each subclass opens
        /// and disposes its own response-bound gateway here.
        /// </summary>
        protected abstract void ExecuteActivity(IActivityRequest request, IActivityResponse response);

        /// <summary>
        /// All CreatePsGateway overloads and every subclass read this directly, so it must be
        /// assigned before any gateway or design context is created.
        /// </summary>
        [ActivityConfiguration, ActivityOutput]
        public XenDesktopConfiguration Configuration { get; set; }

        public void Design(IActivityDesigner designer)
        {
            try
            {
                // Design time has no response, so the gateway gets the logger with a null
                // response. The using block disposes it even when Design throws.
                using (var psGateway = CreatePsGateway())
                {
                    CreateDesignContext(designer, psGateway).Design();
                }
            }
            catch (Exception ex)
            {
                // Errors such as a missing configuration property end up here as a dialog, and
                // Design itself returns normally.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                // The gateway is set up the same way as in Design, and the redesign request is
                // passed on unchanged.
                using (var psGateway = CreatePsGateway())
                {
                    CreateDesignContext(designer, psGateway).Redesign(request);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            // The license is checked before any logger or gateway exists.
            ValidateLicense();

            var activityLogger = NewActivityLogger(response);
            // There is no try/finally, so "Execute End" is logged only when ExecuteActivity
            // returns. An exception skips that entry and reaches the caller.
            activityLogger.LogInfo("Execute Start");
            ExecuteActivity(request, response);
            activityLogger.LogInfo("Execute End");
        }

        private const string LicenseFile = "IntegrationPackforCitrixXenDesktop.kal";
        private const string ProductKeyX86 = "BC0B6B37-B13E-4FDD-B487-9D490F36297B";
        private const string ProductKeyX64 = "44EBD779-A28B-490D-A01D-26940D15E433";

        /// <summary>
        /// Validate receives only this key, together with BuildDate.
        /// </summary>
        private const string ProductKey = ProductKeyX64;

        protected IActivityLogger NewActivityLogger(IActivityResponse response)
        {
            // Each call builds a new logger with source "XenDesktop" that writes to the given
            // response.
            return new ActivityLogger("XenDesktop", response);
        }

        protected IActivityLogger NullActivityLogger
        {
            // A new logger with a null response is built on every read.
            get { return new ActivityLogger("XenDesktop", null); }
        }

        protected void ValidateLicense()
        {
            new LicenseValidator().Validate(ProductKey, BuildDate);
        }

        protected string LicenseFilePath
        {
            // For example, with ProgramFilesx86 = "C:\Program Files (x86)" this gives "C:\Program
            // Files (x86)\Evmeto Automation\Licenses\IntegrationPackforCitrixXenDesktop.kal".
            get { return Path.Combine(ProgramFilesx86, Path.Combine("Evmeto Automation\\Licenses", LicenseFile)); }
        }

        /// <summary>
        /// On 32-bit Windows the PROGRAMFILES(X86) variable is absent, so the ?? falls back to the
        /// ordinary Program Files folder.
        /// </summary>
        protected static string ProgramFilesx86
        {
            // Gets the path to the Program Files (x86) directory to work around the 32-bit to 64-bit switch
            get { return Environment.GetEnvironmentVariable("PROGRAMFILES(X86)") ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles); }
        }

        /// <summary>
        /// Design-time overload: gateway logging goes to a logger with no response.
        /// </summary>
        protected IPsGateway CreatePsGateway()
        {
            return CreatePsGateway(NullActivityLogger);
        }

        /// <summary>
        /// Run-time overload: gateway logging goes to the activity's response.
        /// </summary>
        protected IPsGateway CreatePsGateway(IActivityResponse response)
        {
            return CreatePsGateway(NewActivityLogger(response));
        }

        protected IPsGateway CreatePsGateway(IActivityLogger logger)
        {
            // The server and port are checked first, so a missing server is reported before any
            // SDK host or credential problem.
            ValidateRequiredConfigProperty("XenDesktop Server", Configuration.XenDesktopServer);
            ValidateRequiredConfigProperty("XenDesktop Server Port", Configuration.XenDesktopServerPort);

            // The values are read once into locals, so the values that pass validation are the
            // same ones handed to the factory.
            var xenDesktopSdkHost = Configuration.XenDesktopSdkHost;
            var xenDesktopSdkHostPort = Configuration.XenDesktopSdkHostPort;
            var xenDesktopUser = Configuration.XenDesktopUser;
            var xenDesktopUserPassword = Configuration.XenDesktopUserPassword;

            // Checks stop at the first null or empty value, and that value's display name goes
            // into the exception.
            ValidateRequiredConfigProperty("XenDesktop SDK Host", xenDesktopSdkHost);
            ValidateRequiredConfigProperty("XenDesktop SDK Host Port", xenDesktopSdkHostPort);
            ValidateRequiredConfigProperty("XenDesktop Admin User", xenDesktopUser);
            ValidateRequiredConfigProperty("XenDesktop Admin User Password", xenDesktopUserPassword);

            // The SSL and skip-check flags are passed on without checks. The caller owns the
            // returned gateway and disposes it with using.
            return PsGatewayFactory.CreateRemoteGateway(xenDesktopSdkHost,
                                                        xenDesktopSdkHostPort,
                                                        xenDesktopUser,
                                                        xenDesktopUserPassword,
                                                        Configuration.UseSsl,
                                                        Configuration.SkipCaCheck,
                                                        Configuration.SkipCnCheck,
                                                        Configuration.SkipRevocationCheck,
                                                        logger);
        }

        /// <summary>
        /// Rejects both null and empty strings. Whitespace-only values pass.
        /// </summary>
        protected static void ValidateRequiredConfigProperty(string propertyName, string propertyValue)
        {
            // Ports are strings here too, so "" throws while " " passes through to the factory.
            if (string.IsNullOrEmpty(propertyValue))
            {
                throw ExceptionFactory.MissingConfigurationPropertyException(propertyName);
            }
        }

        /// <summary>
        /// Passed with ProductKey to LicenseValidator.Validate on every Execute.
        /// </summary>
        private static readonly DateTime BuildDate = new DateTime(2023, 4, 27);
    }
}
