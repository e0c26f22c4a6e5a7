using System;
using Evmeto.Management.Common.Exception;
using Evmeto.Management.Common.Licensing.Loader;

namespace Evmeto.Management.Common.Licensing.Validator
{
    /// <summary>
    /// Checks a module's licence key: the key is the module's entitlement XML, as ModuleLicense.Sign
    /// signs it, and must verify against the public key, name the module and not be expired.
    /// </summary>
    public class EntitlementValidator : Validator
    {
        private readonly string _licenseKey;

        public EntitlementValidator(string licenseKey)
        {
            _licenseKey = licenseKey;
        }

        /// <summary>
        /// Throws a LicensingException unless the key entitles moduleId today.
        /// </summary>
        public void Validate(string moduleId)
        {
            var entitlement = new EntitlementLoader(Strings.PublicKey).Build(_licenseKey)
                ?? throw LicensingExceptionFactory.InvalidLicenseStringFormat();

            if (!string.Equals(entitlement.Id, moduleId, StringComparison.OrdinalIgnoreCase))
            {
                throw LicensingExceptionFactory.NoValidModuleLicense(moduleId);
            }

            // As for Runbook Studio licences, only dates are compared and a missing expiry date
            // does not pass.
            if (entitlement.ExpiryDate == null || entitlement.ExpiryDate.Value.Date < GetDateTime().Date)
            {
                throw LicensingExceptionFactory.LicenseExpired();
            }
        }
    }
}
