/*
 * Gives cmdlets a shared base that reads SolarWinds Service Desk settings from the mandatory
 * Connection hashtable. GetServiceConfig pulls the service URL and user token into a config
 * object, and ValidateLicense checks the license key against this module's id. Both methods throw
 * before doing any work when a required key is missing or empty.
 */
using System.Collections;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Management.Common.Licensing.Validator;
using Evmeto.SolarWinds.ServiceDesk.Common;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;

namespace Evmeto.SolarWinds.ServiceDesk.Command
{
    public class SolarWindsCommand : PSCmdlet
    {
        /// <summary>
        /// Passed to the entitlement validator, so a license is checked against this module id.
        /// </summary>
        public const string ModuleId = "3CFC7F47-F016-4E8D-95EE-B6CAE7F709A0";

        [ValidateNotNull]
        [Parameter(Mandatory = true, Position = 0)]
        public Hashtable Connection { get; set; }

        /// <summary>
        /// A missing key yields null through the Hashtable indexer and the null-conditional
        /// ToString, so missing and empty values fail alike. ServiceUrl is checked before
        /// UserToken, so when both are absent only ServiceUrl is reported.
        /// </summary>
        protected SolarWindsServiceConfig GetServiceConfig()
        {
            string serviceUrl = Connection["ServiceUrl"]?.ToString();
            if (serviceUrl.IsNullOrEmpty())
            {
                throw ExceptionFactory.InvalidConnectionProperty("ServiceUrl");
            }

            string token = Connection["UserToken"]?.ToString();
            if (token.IsNullOrEmpty())
            {
                throw ExceptionFactory.InvalidConnectionProperty("UserToken");
            }

            return new SolarWindsServiceConfig
            {
                ServiceUrl = serviceUrl,
                UserToken = token
            };
        }

        protected void ValidateLicense()
        {
            var valueConverter = new ValueConverter();
            // The key goes through ValueConverter rather than ToString, and an empty result throws
            // before any validator is built.
            string license = valueConverter.Convert<string>(Connection["LicenseKey"]);
            if (license.IsNullOrEmpty())
            {
                throw ExceptionFactory.EmptyConfigurationFieldException("LicenseKey");
            }
            
            var validator = new EntitlementValidator(license);
            validator.Validate(ModuleId);
        }
    }
}
