/*
 * Supplies the mandatory positional Connection hashtable shared by the derived commands, and
 * checks the license key read from it against this module's ModuleId.
 */
using Evmeto.Freshservice.Domain;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Management.Common.Licensing.Validator;
using System.Management.Automation;

namespace Evmeto.Freshservice.Commands
{
    public abstract class CommandBase : PSCmdlet
    {
        public const string ModuleId = "5A5ED8B4-CDE7-44A1-84CD-BF6975E25C46";

        [Parameter(Mandatory = true, Position = 0)]
        [ValidateNotNull]
        public System.Collections.Hashtable Connection { set; get; }

        /// <summary>
        /// Validates if the license key relates to a valid license
        /// </summary>
        protected void ValidateLicense()
        {
            var converter = new ValueConverter();
            // The value goes through the converter first, and a null or empty result is rejected
            // before any validator is built.
            var licenseKey = converter.Convert<string>(Connection["LicenseKey"]);
            if (licenseKey.IsNullOrEmpty())
            {
                throw ExceptionFactory.EmptyConfigurationFieldException("LicenseKey");
            }

            var validator = new EntitlementValidator(licenseKey);
            validator.Validate(ModuleId);
        }
    }
}
