/*
 * Base class for the module's cmdlets: it adds a mandatory Connection hashtable and
 * ValidateLicense, which the derived commands call before doing any work. The license key comes
 * from Connection and is checked against this module's fixed ModuleId.
 */
using Evmeto.DataManipulation.Domain;
using Evmeto.IntegrationModule.Common;
using System;
using System.Collections;
using System.Management.Automation;

namespace Evmeto.DataManipulation.Commands
{
    public class DataManipulationCommandBase : PSCmdlet
    {
        public const string ModuleId = "70E430D1-1260-408A-9570-37559F8BD0DC";

        [Parameter(Mandatory = true)]
        public Hashtable Connection { get; set; }

        protected ValueConverter ValueConverter = new ValueConverter();

        /// <summary>
        /// A missing or empty LicenseKey entry throws a configuration-field exception before the
        /// entitlement validator is created.
        /// </summary>
        protected void ValidateLicense()
        {
            var licenseKey = ValueConverter.Convert<string>(Connection[Names.Configuration.LicenseKey]);
            if (String.IsNullOrEmpty(licenseKey))
            {
                throw ExceptionFactory.EmptyConfigurationFieldException(Names.Configuration.LicenseKey);
            }

            var validator = new Management.Common.Licensing.Validator.EntitlementValidator(licenseKey);
            validator.Validate(ModuleId);
        }
    }
}
