/*
 * Builds LicensingException instances, each pairing a message template from Strings with a code
 * from LicensingErrorCodes. Templates that take values go through FormatMessage, which fills their
 * numbered placeholders. Every method returns the exception instead of throwing it, so call sites
 * such as Loader write throw LicensingExceptionFactory.X(...).
 */
using System;
using System.Globalization;
using Evmeto.Management.Common.Exception;
using Evmeto.Management.Common.Licensing.Model;

namespace Evmeto.Management.Common.Exception
{
    public static class LicensingExceptionFactory
    {
        /// <summary>
        /// Formats with the invariant culture, so numbers and other formattable arguments render
        /// the same whatever the current thread culture is; arguments fill placeholders {0}, {1}
        /// and so on in order.
        /// </summary>
        private static String FormatMessage(String format, params Object[] arguments)
        {
            return String.Format(CultureInfo.InvariantCulture, format, arguments);
        }

        public static System.Exception InvalidLicenseStringFormat()
        {
            return new LicensingException(Strings.InvalidLicenseStringFormat, LicensingErrorCodes.InvalidLicenseStringFormat);
        }

        /// <summary>
        /// Loader uses this when a file is not well-formed XML, and the file path appears in the
        /// message.
        /// </summary>
        public static System.Exception InvalidLicenseFileFormat(string file)
        {
            return new LicensingException(FormatMessage(Strings.InvalidLicenseFileFormat, file), LicensingErrorCodes.InvalidLicenseFileFormat);
        }

        public static System.Exception EntitlementInvalidSignature()
        {
            return new LicensingException(Strings.EntitlementInvalidSignature, LicensingErrorCodes.EntitlementInvalidSignature);
        }

        public static System.Exception LicenseExpired()
        {
            return new LicensingException(Strings.LicenseExpired, LicensingErrorCodes.LicenseExpired);
        }

        public static System.Exception RunbookStudioLicenseExpired(RunbookStudioLicense license)
        {
            // ExpiryDate is already text when FormatMessage receives it, because its parameterless
            // ToString runs first, so the invariant culture does not govern that value.
            return new LicensingException(FormatMessage(Strings.RunbookStudioLicenseExpired, license.ExpiryDate.ToString()), LicensingErrorCodes.InvalidLicenseFileFormat);
        }

        public static System.Exception LicenseInvalidSignature(string file)
        {
            // Build uses this when a license file's signature fails verification; the file path
            // goes into the message.
            return new LicensingException(FormatMessage(Strings.LicenseInvalidSignature, file), LicensingErrorCodes.LicenseInvalidSignature);
        }

        public static System.Exception LicenseNotFound()
        {
            return new LicensingException(Strings.LicenseNotFound, LicensingErrorCodes.LicenseFileNotFound);
        }

        public static System.Exception NoValidModuleLicense(String id)
        {
            return new LicensingException(
                FormatMessage(
                    Strings.NoValidModuleLicense, id),
                    LicensingErrorCodes.NoValidModuleLicense);
        }

        /// <summary>
        /// subscriptionId fills placeholder {0} and tenantId fills {1} of the template.
        /// </summary>
        public static System.Exception NoValidModuleLicenseForSubscriptionOrTenant(String subscriptionId, String tenantId)
        {
            return new LicensingException(
                FormatMessage(Strings.NoValidModuleLicenseForSubscriptionOrTenant, subscriptionId, tenantId),
                LicensingErrorCodes.NoValidModuleLicenseForSubscriptionOrTenant);
        }

        public static System.Exception NoValidRunbookStudioLicense(String id, String hostName)
        {
            return new LicensingException(
                FormatMessage(
                    Strings.NoValidRunbookStudioLicense, id, hostName), 
                    LicensingErrorCodes.NoValidRunbookStudioLicense);
        }

        public static System.Exception NoValidPortalLicense(String hostName)
        {
            return new LicensingException(
                FormatMessage(
                    Strings.NoValidPortalLicense, hostName),
                    LicensingErrorCodes.NoValidPortalLicense);
        }

        public static System.Exception InvalidUserCount(PortalLicense license)
        {
            // Only the license's UserCount reaches the message; a null license throws
            // NullReferenceException before any exception is built.
            return new LicensingException(
                FormatMessage(
                    Strings.InvalidUserCount, license.UserCount),
                    LicensingErrorCodes.InvalidUserCount);
        }
    }
}
