/*
 * Base for the module's cmdlets. For every pipeline record it checks the connection's license key
 * and then hands control to the subclass's ProcessCmd. Subclasses read AzureServiceConfig to turn
 * the Connection hashtable into service credentials. In their cleanup they call UnloadAppDomain to
 * release the AppDomain their command processor ran in.
 */
using System;
using System.Collections;
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Integration.Service;
using Evmeto.Azure.Monitor.Common;
using Evmeto.Azure.Monitor.Exceptions;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Management.Common.Licensing.Validator;
using ValueConverter = Evmeto.IntegrationModule.Common.ValueConverter;

namespace Evmeto.Azure.Monitor.Command
{
    public abstract class AzureCmdBase : PSCmdlet
    {
        /// <summary>
        /// Identifier handed to the entitlement validator for this module.
        /// </summary>
        private const string ModuleId = "DAFB0BD1-E9E5-4471-89B0-1526CC7A5846";

        [Parameter(Mandatory = true, Position = 0)]
        public Hashtable Connection { get; set; }

        public AzureServiceConfig AzureServiceConfig => ConfigHelper.CreateAzureServiceConfig(Connection);

        protected override void ProcessRecord()
        {
            // Validation runs before ProcessCmd, so an empty key stops the record before any
            // AppDomain is created or any Azure call is made.
            ValidateLicense();
            ProcessCmd();
        }

        private void ValidateLicense()
        {
            var licenseKey = new ValueConverter().Convert<string>(Connection["LicenseKey"]);
            if (licenseKey.IsNullOrEmpty())
            {
                throw ExceptionFactory.EmptyConfigurationFieldEx("LicenseKey");
            }

            var validator = new EntitlementValidator(licenseKey);
            validator.Validate(ModuleId);
        }

        protected abstract void ProcessCmd();

        public static void UnloadAppDomain(AppDomain appDomain)
        {
            if (appDomain == null)
            {
                throw new ArgumentNullException(nameof(appDomain));
            }

            // An AppDomain that can't be unloaded is ignored, so cleanup in a finally block does
            // not hide the command's own result or exception.
            try
            {
                AppDomain.Unload(appDomain);
            }
            catch (System.CannotUnloadAppDomainException)
            {
            }
        }
    }
}
