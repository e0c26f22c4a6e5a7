/*
 * Base class for the module's PowerShell cmdlets. Each cmdlet takes a mandatory Connection
 * hashtable, and ValidateLicense reads the LicenseKey entry from it.
 */
using System.Collections;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Management.Common.Licensing.Validator;
using Evmeto.Salesforce.Common;

namespace Evmeto.Salesforce.Command
{
    public abstract class CmdletBase : PSCmdlet
    {
        public const string ModuleId = "AA46BF1C-31C1-4BDF-A0FF-32E4AD240242";

        [Parameter(Mandatory=true)]
        public Hashtable Connection { get; set; }

        protected void ValidateLicense()
        {
            string licenseKey = Converter.ToString(Connection["LicenseKey"]);
            // A missing or empty key stops here with a connection-field error, before the
            // entitlement validator ever runs.
            if ( licenseKey.IsNullOrEmpty() )
                throw ExceptionFactory.MissingRequiredConnectionFieldEx("LicenseKey");
            new EntitlementValidator(licenseKey).Validate(ModuleId);
        }
    }
}
